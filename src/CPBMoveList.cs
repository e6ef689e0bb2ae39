/*
 * Holds a tree of chess moves decoded from algebraic move text, where each node's children are the
 * alternative replies. Construction decodes the text into a piece letter, an origin column or row
 * hint, a destination tile id, a pawn-change character, and castling and end flags. Nodes are
 * linked with giveParrent or AddChild, which keep parent and children consistent. collapseChildren
 * merges siblings with the same text, and inFamily searches the tree by that text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class CPBMoveList
{
    public CPBMoveList parent;
    public CPBMoveList child;
    public List<CPBMoveList> children; //a collection of alternative moves 

    public char pieceCode;
    public string destID; //ex c7
    public char originColOrRow
    {
        get { return _originColOrRow; }
        set { _originColOrRow = Char.ToUpper(value); }
    }
    private char _originColOrRow;
    public int turnCount;
    public bool isBlack; 
    public bool isPuzzleEnd
    {
        // A node with no children also ends the line, even if its text had no '#'.
        get { return _isPuzzleEnd||children.Count==0; }
        set { _isPuzzleEnd = value; }
    }
    private bool _isPuzzleEnd = false;
    public string originalCode;
    public char charPawnChangeCode;
    public bool isCastle;
    public bool isQueenSide;
    public override string ToString()
    {
        if (originalCode == null)
        {
            return "ROOT";
        }
        return originalCode;
    }

    public string ToBetterString(int depth = 0)
    {
        string pre = new String('-', depth);
        string output = turnCount + "." + pre+ " " + ToString();
        // '!' means no pawn change; for example, turn 3 at depth 2 with the black move "Nf3"
        // prints "3.-- Nf3*, 0".
        if (charPawnChangeCode != '!')
        {
            output += " Change to " + charPawnChangeCode;
        }
        if (isBlack)
        {
            output += "*";
        }
        output += ", " + originColOrRow.ToString();
        foreach (CPBMoveList c in children)
        {
            output += '\n' + c.ToBetterString(depth + 1);
        }
        return output;
    }

    public override bool Equals(object value)
    {
        if (!(value is CPBMoveList))
            return false;

        // Only the move text is compared, so nodes with the same code on different turns count as
        // equal.
        return this.originalCode == ((CPBMoveList)value).originalCode;

    }

    public void giveParrent(CPBMoveList p)
    {
        // The parent is set here and again inside AddChild; a null parent pauses the editor
        // through Debug.Break instead of linking.
        parent = p;
        if (p != null)
        {
            parent.AddChild(this);
        }
        else
        {
            Debug.Log("HERE BREAK!!");
            Debug.Break();
        }
    }

    public void AddChild(CPBMoveList c)
    {
        c.parent = this;
        bool found = true;
        // Duplicates are found by reference with ==, not by Equals, so a separate node with the
        // same code is still appended; found stays true when c isn't already listed.
        foreach (CPBMoveList possibleMove in children)
        {
            if (possibleMove == c)
            {
                found = false;
                break;
            }
        }
        if (found)
        {
            children.Add(c);
        }
        else
        {
            Debug.Log("give duplicate ");
        }
    }

    public void collapseChildren()
    {
        // Each pair of siblings is compared by move text, and the later duplicate's replies are
        // moved under the earlier node before the duplicate is removed.
        for (int i = 0; i < children.Count - 1; i++)
        {
            for (int k = i+1;k < children.Count; k++)
            {
                if (children[i].originalCode == children[k].originalCode)
                {

                    Debug.Log(children[i].originalCode);
                    foreach (CPBMoveList x in children[k].children)
                    {
                        x.giveParrent(children[i]);
                    }

                    // The i-- cancels the loop's i++, so the same node is compared again against
                    // the shortened list; for children a, b, a2 with a and a2 equal, a2's replies
                    // move under a and the list becomes a, b.
                    i--;
                    children.RemoveAt(k);
                    break;

                }
            }
        }
        // Recursion runs after merging, so replies gathered under one node are merged in turn.
        foreach (CPBMoveList c in children)
        {
            c.collapseChildren();
        }
    }

    public CPBMoveList inFamily(CPBMoveList move)
    {
        Debug.Log("Looking For "+move.ToString());
        // A pre-order depth-first search checks this node, then each child's subtree, and returns
        // the first match or null.
        if (move.originalCode == originalCode)
        {
            return this;
        }
        foreach (CPBMoveList c in children)
        {
            CPBMoveList answer;
            answer = c.inFamily(move);
            if (answer != null)
            {
                return answer;
            }
        }
        return null;
    }


    /// <summary>
    /// isBlack is set before deCode because a castling destination's row depends on it.
    /// </summary>
    public CPBMoveList(string code, int turn,bool isBlack)
    {
        turnCount = turn;
        this.isBlack = isBlack;
        children = new List<CPBMoveList>();
        originalCode = code;
        if (code != null)
        {
            deCode(code);
        }
        else
        {
            // With no code this is the root node, and '!' keeps ToBetterString from printing a
            // pawn change.
            charPawnChangeCode = '!';
        }
    }
    /// <summary>
    /// This form leaves turnCount and isBlack at their defaults, so a decoded castle targets row 1.
    /// </summary>
    public CPBMoveList(string code)
    {
        children = new List<CPBMoveList>();
        originalCode = code;
        if (code != null)
        {
            deCode(code);
        }
    }

    void deCode(string code)
    {
        //default castle code
        isCastle = false;
        isQueenSide = false;
        // Castling is checked before any other parsing because its text has no destination square
        // or piece letter; the king's are set here.
        if (code =="O-O" ||
            code == "O-O-O" || 
            code == "O-O+" || 
            code == "O-O-O+" || 
            code == "O-O#" || 
            code == "O-O-O#")
        {
            isCastle = true;
            isQueenSide = code.StartsWith("O-O-O");
            pieceCode = 'K';
            // For example, black "O-O-O" gives C8 and white "O-O" gives G1; '0' means there is no
            // origin hint.
            destID = (isQueenSide ? "C" : "G") + (isBlack ? "8" : "1");
            originColOrRow = '0';
            charPawnChangeCode = '!';
            if (code[code.Length - 1] == '#') {
                _isPuzzleEnd = true;
            }
            return;
        }
        //PIECE CODE
        charPawnChangeCode = '!';
        // Only an empty code reaches this branch, since Length - 1 is negative just then.
        if (code.Length-1<0) {
            Debug.Log(String.Format("Broken code {0}|", code));
            Debug.Break();
            return;
        }
        pieceCode = code[0]; 
     
        //Remove the trailing non-digit characters
        while (!(Char.IsDigit(code[code.Length - 1])))
        {
            // Suffix characters are stripped until a digit ends the text: '#' sets the puzzle end,
            // a character listed in CPBDefaults.syntaxChange makes the move a pawn change kept in
            // charPawnChangeCode, and others are dropped.
            char lastChar = code[code.Length - 1];
            if (lastChar == '#') { //end grame '#'
                _isPuzzleEnd = true;
            } else if (CPBDefaults.syntaxChange.ContainsKey(lastChar))
            {
                pieceCode = 'p';
                charPawnChangeCode = lastChar;
            }
            code = code.Substring(0, code.Length - 1);
        }

        //obsere x mark by looking for "x"
        int xMark = code.IndexOf('x');
        // In "exd5" the character before 'x' is lowercase, so 'E' becomes the origin hint, and
        // with nothing before it the move is a pawn's; "Qxe5" has an uppercase letter there and
        // gets '0'.
        if (xMark > 0) {
            if (!Char.IsUpper(code[xMark - 1]))
            {
                originColOrRow = Char.ToUpper(code[xMark - 1]); //set originCol or row        
                if (xMark - 2 < 0) {
                    pieceCode = 'p';
                }
            }
            else
            {
                originColOrRow = '0';
            }
        }
        else 
        {
            //if there isnt a "x" then a row is likely used
            if (code.Length > 3 && code[1] != 'x')
            {
                // Without a capture, text longer than three characters such as "Nbd7" carries a
                // hint at index 1, which the setter uppercases to 'B'.
                originColOrRow = code[1];
            }
            else {
                originColOrRow = '0';
            }
        }

        //for pawn code will be two chars so set piece to pawn
        if (code.Length == 2)
        {
            // Two remaining characters, such as "e4", can only be a pawn move; in every case the
            // last two characters, uppercased, become destID.
            pieceCode = 'p';
        }

        // nes destination ID
        destID = String.Copy(code.Substring(code.Length - 2, 2).ToUpper()); 

    }
    






}
