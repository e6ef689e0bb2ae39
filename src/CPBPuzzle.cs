using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text.RegularExpressions;


/// <summary>
/// A puzzle built from a FEN position and a PGN move tree; the piece start lists are rebuilt from
/// the FEN on each reset.
/// </summary>
public class CPBPuzzle
{
    public string id; // id of the puzzle
    public string[] whiteStart; // inital postions of the white pieces (array of TIDs)
    public string[] blackStart; //initial postions of the black pieces (array of TIDs)
    public CPBMoveList nextMove; // next move in the puzzle to check against
    public CPBMoveList currentMove; // the root move
    public string stipulation { 
        get {
            string color = "White";
            bool isBlack = startingMoveIsBlack;
            if (isBlack)
            {
                color = "Black";
            }
            // The mate count is plies divided by two, rounded up. Example: plycount "5" gives 3.
            // The stored stipulation text is not used here.
            return  color + " checkmates in " + Mathf.RoundToInt(Mathf.Ceil(float.Parse(plyCount) / 2));
        }
        set { _stipulation = value; } }
    private string _stipulation; // in the form of white checkmates in x plys
    public int turns { get{ return Mathf.RoundToInt(Mathf.Ceil(float.Parse(plyCount) / 2)); } }
    public string originalFEN;
    public string originalMainline;
    public bool startingMoveIsBlack;
    public string plyCount;

    // construct a new puzzle based on a JSON class that when produced by JSON Utilty
    public CPBPuzzle(CPBPuzzleJSON json)
    {
        originalFEN = json.fen;
        id = json.id;

        json.pgn = json.pgn.Replace('\n',' ');
        // The mainline is taken from the double space before "1.", and the +2 skips that double
        // space.
        int mainlineMark = json.pgn.IndexOf("  1.");
        originalMainline = json.pgn.Substring(mainlineMark+2);

        // load must run before the PGN is parsed because parsing reads startingMoveIsBlack.
        load();
        currentMove = loadPGN(json.pgn);
        stipulation = json.stipulation;
        plyCount = json.plycount;

    }   
    public CPBMoveList loadPGN(string pgn)
    {
        string[] pgnSplit = pgn.Split(']');
        // Everything after the last header bracket is the move text; it is wrapped in parentheses
        // so the top level parses like a variation.
        string movesPGN = '('+pgnSplit[pgnSplit.Length-1].Trim()+')'; // get the last section which deals with moves
        movesPGN = System.Text.RegularExpressions.Regex.Replace(movesPGN, @"\d-\d", ""); //remove three fold repeition mark

        return parseMoveList(movesPGN, null);
    }

    private CPBMoveList parseMoveList(string moveString, CPBMoveList root)
    {

        if (root == null)
        {
            // The root takes the colour opposite the first mover, so the first real move flips it
            // back to the side to move.
            root = new CPBMoveList(null, 1, !startingMoveIsBlack);
        }

        List<string> childrenStrings = new List<string>();
        int firstChildMark = 1;
        int secondChildMark = 1;
        int numOfChildren = 0;
        //Find all the vairioations
        for (int i = 1; i< moveString.Length-1;i++)
        {
            
            if (moveString[i] == '(')
            {
                numOfChildren++;
                if (numOfChildren==1) // if the (m the first child mark of depth 1
                {
                    firstChildMark = i;
                }
            }
            if (moveString[i] == ')')
            {
                numOfChildren--;
                if (numOfChildren == 0)
                {
                    secondChildMark = i;
                    childrenStrings.Add(moveString.Substring(firstChildMark,secondChildMark-firstChildMark+1));
                }
                
            }

        }

        foreach (string childStr in childrenStrings)
        {
            // Removing variations with Replace also removes any identical text that appears
            // elsewhere in the line.
            moveString = moveString.Replace(childStr, "");
        }

        string activeString = Regex.Replace(moveString, @"\s+", " ").Trim();
        activeString = activeString.Replace("( ", "(");

        //LAST ACTIVE STRING FROM PGN WHERE DESCRIBING A NEW MOVE ROUND

        
        int currentTurn = root.turnCount;
        int lastStart = 0;
        int lastEnd = 0;
        bool startedMoveEval = false;
        bool isBlack = !root.isBlack;
        

        //root is parrened to the root passed in 
        CPBMoveList currentmove = root;
        CPBMoveList lastMove = null;

        



        // Moves are split on spaces, each one chained under the previous, and the colour
        // alternates. A move is only closed by a space, so the final token needs trailing text
        // after it.
        for (int i = 0; i < activeString.Length-1;i++)
        {
            
            if (activeString[i] == '.' && activeString[i + 1] == '.')
            {
                continue;
            }
            if (Char.IsDigit(activeString[i]) && activeString[i + 1] == '.')
            {
                //found new move mark <num>. ("<num>..." when Black moves next)
                currentTurn = int.Parse(Regex.Match(activeString.Substring(0, i + 1), @"\d+$").Value);
                isBlack = activeString[i + 2] == '.';
                continue;
            } 
            if (activeString[i] == ' ')
            {
                if (startedMoveEval)
                {
                    lastEnd = i;
                    CPBMoveList move = new CPBMoveList(activeString.Substring(lastStart, lastEnd - lastStart).Trim(), currentTurn, isBlack);
                    move.giveParrent(currentmove);
                    currentmove = move;
                    if (lastMove == null)
                    {
                        lastMove = move;
                    }
                    if (Char.IsDigit(activeString[i + 1]))
                    {
                        startedMoveEval = false;
                    }
                    else
                    {
                        lastStart = i; //be inclusive of the space
                    }
                    isBlack = !isBlack; 
                    
                }
                else
                {
                    lastStart = i;
                    startedMoveEval = true;
                }

            }
                    
                
            

        }

        //recursively call for each child-sertias
        foreach (string s in childrenStrings)
        {

            // A variation has no result after its last move, so a space is put before its ')' to
            // close that move.
            CPBMoveList newRoot = parseMoveList(s.Insert(s.Length - 1, " "), null);

            // Walks down the main line, below the root, to the node matching the variation's first
            // turn and colour, then attaches the alternatives to its parent as siblings.
            int targetDepth = newRoot.children[0].turnCount;
            
            CPBMoveList currentNode = root.children[0];
            while (currentNode.turnCount != targetDepth || currentNode.isBlack != newRoot.children[0].isBlack)
            {
                currentNode = currentNode.children[0];
            }
            
            foreach (CPBMoveList c in newRoot.children)
            {
                c.giveParrent(currentNode.parent);
            }


        }
        // Merging duplicates here joins variations that repeat the same first move as the
        // mainline.
        root.collapseChildren();
        return root;


    }


    // load pieces from FEN code
    void load()
    {
        string[] FENSections = originalFEN.Split(' '); //split the entire FEN by spaces

        //determine if the player making the move is black by string to bool 
        startingMoveIsBlack = FENSections[1].ToLower() == "b"; 

        string[] rows = FENSections[0].Split('/'); //split rows by '/'
        // FEN lists ranks from the top, so the row index starts at the last rank and counts down.
        int currentRow = CPBDefaults.rows.Length - 1; // row we are on 
        List<string> whiteStartpos = new List<string>(); //starting white pieces
        List<string> blackStartpos = new List<string>(); // starting black pieces
        foreach (string s in rows)// for each row
        {
            string sRow = s;
            int currentCol = 0; // column we are on
            while (sRow.Length > 0) //while the row has items
            {
                // if the first character in the row is the int then we must shift curent col by it valye
                if (Char.IsDigit(sRow[0]))
                {
                    // A digit in FEN skips that many empty squares.
                    currentCol += (int)Char.GetNumericValue(sRow[0]);
                }
                else
                {
                    if (Char.IsUpper(sRow[0]))
                    { // if uppercase add the TID to the white list
                        // Each entry is the piece letter followed by the tile id. Example: 'N' on
                        // the second file of the top rank gives the letter plus that file and
                        // rank.
                        whiteStartpos.Add(sRow[0] + "" + CPBDefaults.cols[currentCol] + CPBDefaults.rows[currentRow]);
                        currentCol++;
                    }
                    else
                    { //otherwise add it to the black list
                        blackStartpos.Add(sRow[0] + "" + CPBDefaults.cols[currentCol] + CPBDefaults.rows[currentRow]);
                        currentCol++;
                    }
                }
                //remove the row from the string
                sRow = sRow.Substring(1);
            }
            //next row
            currentRow--;

        }

        //set strings to arrays
        whiteStart = whiteStartpos.ToArray();
        blackStart = blackStartpos.ToArray();


    }

    //reload the starting positions from the FEN
    public void reset()
    {
        load();
    }

}
