/*
 * Holds the chess puzzle board. Start builds the tile grid and edge labels, and the puzzle setter
 * places the starting pieces. makeMove turns the selected piece and a target tile into a CPBMove,
 * which Update drives each frame. Setting isMoving to false checks that move against the children
 * of puzzle.currentMove. A match runs capture, promotion, en passant and castling handling, then
 * finishMove answers with a reply picked at random from the move list. The tiles dictionary, the
 * pieces list and the game manager's toMoveIcon colour are shared by all of these steps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


public class CPBBoard : MonoBehaviour {
    // Prefab Variables
    public GameObject tilePrefab;
    public GameObject piecePrefab;
    public GameObject kingPrefab;
    public GameObject queenPrefab;
    public GameObject rookPrefab;
    public GameObject knightPrefab;
    public GameObject bishopPrefab;
    public GameObject pawnPrefab;
    public GameObject horizontalBoarderPrefab;
    public GameObject verticalBoarderPrefab;

    public CPBPawnChangePanel pawnChangePanel;
	private CPBMove _currentMove;
	private CPBPuzzle _puzzle;
	private CPBPiece _selectedPiece;

	/// <summary>
	/// Keyed by tile id, which the FEN getter expects to be column letter then row digit (for
	/// example "E4"); filled lazily by tiles or afresh by Start.
	/// </summary>
	private Dictionary<string, CPBTile> _tiles;
    public List<CPBPiece> pieces;

    /// <summary>
    /// Set by AddPiece whenever a King is created, so after a puzzle loads they refer to that
    /// puzzle's kings.
    /// </summary>
    public CPBKing blackKing;
    public CPBKing whiteKing;

    public GameObject boarder;
    public string FEN {
        get {
            /*
                Returns a FEN string representing the current state of the board. Does not record the addition state of the game - black/white to move, etc.
             */
            
            string fen = "";
            // Rows come in the order CPBDefaults.rowsReversed gives, and runs of empty tiles are
            // counted and written before the next piece or at the row's end; a row of eight whose
            // only piece is black and in the third column gives "2x5", x being the lowercase
            // letter.
            foreach(char row in CPBDefaults.rowsReversed) {
                int emptyInRow = 0;
                foreach(char col in CPBDefaults.cols) {
                    string fullID = col.ToString() + row.ToString();
                    CPBTile thisTile = tiles[fullID];
                    if(thisTile.hasPiece) {
                        CPBPiece thisPiece = thisTile.piece;
                        char pieceCode = CPBDefaults.changeSyntax[thisPiece.kind];
                        if(thisPiece.isBlack) {
                            pieceCode = Char.ToLower(pieceCode);
                        } else {
                            pieceCode = Char.ToUpper(pieceCode);
                        }
                        if(emptyInRow > 0) {
                            fen += emptyInRow.ToString();
                        }
                        fen += pieceCode.ToString();
                        // Resetting here keeps empties after this piece from adding to the run
                        // written before it.
                        emptyInRow = 0;
                    } else {
                        emptyInRow += 1;
                    }
                }
                if(emptyInRow > 0) {
                    fen += emptyInRow.ToString();
                }
                fen += "/";
            }
            // Remove the trailing slash from the FEN
            fen = fen.Substring(0, fen.Length - 1);
            return fen;
        }
        set {
        }
    }
    public CPBMove currentMove {
        get {
            return _currentMove;
        }
        set {
            _currentMove = value;
        }
    }

    /// <summary>
    /// Collects each piece of the to-move icon's colour that can reach a destination listed among
    /// the expected replies, then highlights one of them at random; if no piece qualifies nothing
    /// is marked.
    /// </summary>
    public void showHint() 
    {
        CPBPiece bestPiece = null;
        List<CPBPiece> hintStack = new List<CPBPiece>();
        List<string> hintList = new List<string>();
        string bestID = null;
        foreach(CPBMoveList move in puzzle.currentMove.children)
        {
            bestID = move.destID;
            foreach(CPBPiece piece in pieces)
            {
                if(piece.kind == CPBDefaults.syntaxChange[move.pieceCode] &&
                   piece.isBlack == Singleton<CPBGameManager>.Instance.toMoveIcon.isBlack)
                {
                    string[] possibleMoves = piece.calculatePosibleMoves(this);
                    foreach(string possibleID in possibleMoves)
                    {
                        // A destination match only counts if originColOrRow names the piece's row
                        // or column, or is '0' for no disambiguation; with two pieces able to
                        // reach the target and originColOrRow 'A', only the one on column A is
                        // added.
                        if(possibleID == bestID)
                        {
                            // Make sure the right origin piece was found.
                            if( move.originColOrRow == piece.tile.row ||
                                move.originColOrRow == piece.tile.col ||
                                move.originColOrRow == '0') {
                                hintStack.Add(piece);
                                hintList.Add(bestID);
                                // Stops scanning this piece's moves once it is added, so a piece
                                // is listed at most once per expected reply.
                                break;
                            } else {
                                Debug.Log(String.Format("invalid origin {0} looking for {1}", piece.tile.id, move.originColOrRow));
                            }
                        }
                    }
                }
            }
        }

        if (hintStack.Count > 0)
        {
            // The pick is random among all candidates, so the hinted piece can differ between
            // calls when the move list allows several answers.
            int randomHint = SkillzCrossPlatform.Random.Range(0, hintStack.Count);
            bestPiece = hintStack[randomHint];
            bestID = hintList[randomHint];
        }

        if(bestPiece != null)
        {
            // isHint is cleared again by finishMoveObjectManagment on the origin tile and by the
            // puzzle setter on every tile.
            bestPiece.tile.isHint = true;
            bestPiece.startHintAnimation();
        }
    }

	public bool isMoving {
		get { return _currentMove != null; }

        // Only assigning false while a move exists does anything: it ends the move and judges it
        // against the expected replies.
        set {
            if(value == false && _currentMove != null) {
                bool isMoveValid = false;
                // The first child of the current puzzle node that matches wins and becomes
                // puzzle.nextMove.
                foreach(CPBMoveList temp in puzzle.currentMove.children)
                {
                    // Castling entries match on the king's destination column alone: C for queen
                    // side, G for king side.
                    if (temp.isCastle)
                    {
                            if(currentMove.piece.kind == "King" && ((temp.isQueenSide && currentMove.destination.col == 'C') || (!temp.isQueenSide && currentMove.destination.col == 'G'))) 
                            {
                                isMoveValid = true;
                                puzzle.nextMove = temp;
                                currentMove.isCastle = true;
                                break;
                            }
                    }
                    else if(CPBDefaults.syntaxChange[temp.pieceCode] == currentMove.piece.kind &&
                        (currentMove.destination.id == temp.destID))
                    {
                        // The uppercased originColOrRow is looked for anywhere in the origin id,
                        // so it matches the column letter or the row digit; origin "E2" matches
                        // 'e', 'E' or '2', and '0' matches any origin.
                        if( currentMove.origin.id.IndexOf(Char.ToUpper(temp.originColOrRow)) >= 0 ||
                            temp.originColOrRow == '0') {
                            isMoveValid = true;
                            puzzle.nextMove = temp;
                            currentMove.isCastle = false;
                            break;
                        }
                    }
                }

                if(isMoveValid)
                {
                    // A non-final step may still wait on a promotion choice; checkIfPawnChanges
                    // returns true then, and finishMove later runs from changePawn instead.
                    if(!puzzle.nextMove.isPuzzleEnd) {
                        if(!checkIfPawnChanges()) {
                            finishMove();
                        }
                    } else {
                        // On the final step the capture is checked before the piece is placed,
                        // then the move is cleared and completion reported; puzzle.currentMove is
                        // not advanced here.
                        checkIfPieceIsTaken();
                        finishMoveObjectManagment(null);
                        _currentMove = null;
                        Singleton<CPBGameManager>.Instance.reportPuzzleCompleted();
                    }

                }
                else
                {
                    // Any release that matches no expected reply, including a legal chess move
                    // outside the puzzle line, counts as invalid.
                    processInvalidMove();
                }
            }          
        }
    }

    /// <summary>
    /// Only pawns landing on row 1 or 8 count; returning true tells the caller to hold back
    /// finishMove.
    /// </summary>
    private bool checkIfPawnChanges()
    {
        CPBTile dest = currentMove.destination;
        // If made move to last row
        if(dest.row == '1' || dest.row == '8') {
            CPBPiece thisPiece = currentMove.piece;
            if(thisPiece.kind == "Pawn") {
                // Human Moved Last, Computer has to choose:
                if(thisPiece.isBlack != Singleton<CPBGameManager>.Instance.toMoveIcon.isBlack) {
                    // When the pawn's colour differs from the to-move icon, the promotion letter
                    // comes straight from the move list; for the icon's colour the panel is shown
                    // and the move stays pending until changePawn runs.
                    changePawn(puzzle.nextMove.charPawnChangeCode);
                } else {
                    pawnChangePanel.isVisible = true;
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Advances the puzzle to the matched node, then commits the move. For a move by the icon's
    /// colour it also searches the new node's children for a reply by the other colour and makes it
    /// the new currentMove, which Update then drives.
    /// </summary>
    private void finishMove()
    {
        puzzle.currentMove = puzzle.nextMove;

        if(currentMove.piece.isBlack != Singleton<CPBGameManager>.Instance.toMoveIcon.isBlack) {
            // checkIfPieceIsTaken has to come first: finishMoveObjectManagment assigns the piece
            // to the destination and clears currentMove, after which the check would have no move
            // to read.
            checkIfPieceIsTaken();
            finishMoveObjectManagment(null);
        } else {
            checkIfPieceIsTaken();
            finishMoveObjectManagment(null);
            CPBPiece bestPiece = null;
            List<CPBPiece> aiStack = new List<CPBPiece>();
            List<string> aiList = new List<string>();
            string bestID = null;
            foreach(CPBMoveList move in puzzle.currentMove.children)
            {
                bestID = move.destID;
                foreach(CPBPiece piece in pieces)
                {
                    if(piece.kind == CPBDefaults.syntaxChange[move.pieceCode] &&
                       piece.isBlack != Singleton<CPBGameManager>.Instance.toMoveIcon.isBlack)
                    {
                        // The flag is raised only for the duration of calculatePosibleMoves and
                        // lowered right after, so it never stays set for later player selections.
                        piece.AIisLookingAt = true;
                        string[] possibleMoves = piece.calculatePosibleMoves(this);
                        piece.AIisLookingAt = false;
                        foreach(string possibleID in possibleMoves)
                        {
                            if(possibleID == bestID)
                            {
                                // Make sure the right origin piece was found.
                                if( move.originColOrRow == piece.tile.row ||
                                    move.originColOrRow == piece.tile.col ||
                                    move.originColOrRow == '0') {
                                    aiStack.Add(piece);
                                    aiList.Add(bestID);
                                    break;
                                } else {
                                    Debug.Log(String.Format("invalid origin {0} looking for {1}", piece.tile.id, move.originColOrRow));
                                }
                            }
                        }
                    }
                }
            }

            if (aiStack.Count > 0)
            {
                // aiStack and aiList are filled in step, so the same index yields the piece and
                // its destination.
                int randomChoice = SkillzCrossPlatform.Random.Range(0, aiStack.Count);
                bestPiece = aiStack[randomChoice];
                bestID = aiList[randomChoice];
            }


            if(bestPiece != null)
            {
                // With a move set again, isMoving reads true and Update calls this move's Update
                // each frame.
                _currentMove = new CPBMove(bestPiece, tiles[bestID]);
            } else
            {
                Debug.Log("No Move Found for Black !!!!!!!!!!!!!!!");
                // No piece able to play any listed reply is treated as a broken puzzle, and its id
                // is reported.
                Singleton<CPBGameManager>.Instance.reportBadPuzzle(puzzle.id.ToString());
            }
        }
    }

    /// <summary>
    /// Runs before the moving piece is assigned to the destination, so a piece found there is the
    /// one captured; it is removed from pieces before its object is destroyed, so later loops skip
    /// it.
    /// </summary>
    private void checkIfPieceIsTaken()
    {
        if(currentMove != null) {
            CPBTile dest = currentMove.destination;
            if(dest.hasPiece) {
                Singleton<CPBGameManager>.Instance.SFX.playCapture();
                // There is a piece that will be taken
                CPBPiece deadPiece = dest.piece;
                pieces.Remove(deadPiece);
                deadPiece.DestroyGameObject();   
            }
        }
    }

    /// <summary>
    /// Only the letter the move list expects is accepted. The pawn is replaced on the origin tile
    /// by a new piece of that kind, which finishMove then carries to the destination as
    /// currentMove.piece; any other letter hides the panel and sends the pawn back as an invalid
    /// move.
    /// </summary>
    public void changePawn(char pieceCode)
    {
        if(pieceCode == puzzle.nextMove.charPawnChangeCode) {
            CPBPiece thisPiece = _currentMove.piece; // Should be the pawn
            bool isBlackPiece = thisPiece.isBlack;
            string tileID = currentMove.origin.id;
            pieces.Remove(thisPiece);
            thisPiece.DestroyGameObject();
            currentMove.piece = AddPiece(tileID, CPBDefaults.syntaxChange[pieceCode], isBlackPiece);
            pawnChangePanel.isVisible = false;
            finishMove();
        } else {
            pawnChangePanel.isVisible = false;
            processInvalidMove();
        }
    }

    /// <summary>
    /// A diagonal pawn move where a black pawn lands on row 3 or a white pawn on row 6 also takes
    /// the enemy pawn on the tile neighbor returns, but only if that pawn carries didMoveLast from
    /// the opponent's previous move.
    /// </summary>
    private void checkForEnPassantCapture()
    {
        if(currentMove.piece.kind == "Pawn") {
            if(currentMove.origin.col != currentMove.destination.col) {
                string tileToCheckForEnepassant = null;
                if(currentMove.piece.isBlack) {
                    if(currentMove.destination.row == '3') {
                        tileToCheckForEnepassant = currentMove.destination.neighbor(1, 0);
                    }
                } else {
                    if(currentMove.destination.row == '6') {
                        tileToCheckForEnepassant = currentMove.destination.neighbor(-1, 0);
                    }
                }

                // Stays null when the pawn did not land on its en passant row.
                if(tileToCheckForEnepassant != null) {
                    CPBTile tile = tiles[tileToCheckForEnepassant];
                    if(tile.hasPiece && tile.piece.kind == "Pawn" && tile.piece.isBlack != currentMove.piece.isBlack && tile.piece.didMoveLast) {
                        Singleton<CPBGameManager>.Instance.SFX.playCapture();
                        CPBPiece deadPiece = tile.piece;
                        pieces.Remove(deadPiece);
                        deadPiece.DestroyGameObject();

                    }
                }
            }
        }
    }

    private void finishMoveObjectManagment(CPBMove newMove)
    {
        // Manages what each peice should do after the move has been finished. Sets its tile, asks it to animate etc.

        currentMove.piece.isSelected = false;
        currentMove.origin.isSelected = false;
        currentMove.origin.isHint = false;
        // Invalid-move marks are cleared on every piece, but didMoveLast only for the mover's
        // colour, so the opponent's last mover keeps its flag for the en passant check below.
        foreach(CPBPiece peice in pieces)
        {
            peice.resetInvalidMoves();
            if(peice.isBlack == currentMove.piece.isBlack) {
                peice.didMoveLast = false;
            }
        }

        // Has to run after the flag reset above and before the mover's own didMoveLast is set
        // below.
        checkForEnPassantCapture();

        // The king moves below like any piece; here the rook on the same row jumps from H to F for
        // a G landing, or from A to D for a C landing.
        if (currentMove.isCastle) 
        {
            char row = currentMove.destination.row;
            if(currentMove.destination.col == 'G') 
            {
                CPBPiece secRook = tiles["H" + row].piece;
                secRook.tile = tiles["F" + row];
                secRook.gameObject.transform.localPosition = new Vector3(0, 0, -1);
            }
            else if(currentMove.destination.col == 'C') 
            {
                CPBPiece secRook = tiles["A" + row].piece;
                secRook.tile = tiles["D" + row];
                secRook.gameObject.transform.localPosition = new Vector3(0, 0, -1);
            }
        }

        // Marks this piece as the one an en passant capture may target on the opponent's next
        // move.
        currentMove.piece.didMoveLast = true;
        currentMove.piece.tile = currentMove.destination;
        currentMove.piece.gameObject.transform.localPosition = new Vector3(0, 0, -1);
        // Only moves by the puzzle's starting colour are reported as valid; every move, replies
        // included, is recorded on the next line.
        if(currentMove.piece.isBlack == puzzle.startingMoveIsBlack) {
            Singleton<CPBGameManager>.Instance.reportValidMove();
        }
        Singleton<CPBGameManager>.Instance.recordMove(CPBDefaults.changeSyntax[currentMove.piece.kind], currentMove.origin.id, currentMove.destination.id, currentMove.piece.isBlack);
        // All calls in this class pass null, so this ends the active move.
        _currentMove = newMove;
    }

    /// <summary>
    /// Reports the failure, records the destination on the piece (later flagged through triedMoves)
    /// and puts the piece back on its origin. _currentMove is cleared before the piece's
    /// OnMouseDown handler is invoked, so isMoving already reads false during that call.
    /// </summary>
    public void processInvalidMove()
    {
        Singleton<CPBGameManager>.Instance.reportInvalidMove();
        currentMove.piece.addInvalidMove(currentMove.destination.id);
        currentMove.piece.tile = currentMove.origin;
        currentMove.origin.isSelected = false;
        currentMove.piece.gameObject.transform.localPosition = new Vector3(0, 0, -1);
        CPBPiece piece = currentMove.piece;
        _currentMove = null;
        piece.OnMouseDown();
    }

	/// <summary>
	/// Replacing the puzzle tears down the old position first: selection, active move and promotion
	/// panel are cleared, every piece object is destroyed, hints are cleared on all tiles and the
	/// list is replaced. A non-null puzzle then sets the icon to the starting colour and places
	/// both start lists; null leaves an empty board.
	/// </summary>
	public CPBPuzzle puzzle {
		get { return _puzzle; }
		set { 
            _puzzle = value;
            // Done while the old pieces are still listed, so the selection setter can deselect
            // them before they are destroyed.
            selectedPiece = null;
            _currentMove = null;
            pawnChangePanel.isVisible = false;

            foreach(CPBPiece piece in pieces) {
                piece.DestroyGameObject();
            }

            foreach(KeyValuePair<string, CPBTile> t in tiles)
            {
                t.Value.isHint = false;
            }
            pieces = new List<CPBPiece>();
			if(value != null) {
                
                Singleton<CPBGameManager>.Instance.toMoveIcon.isBlack = puzzle.startingMoveIsBlack;
				if(value != null) {
                    Dictionary<char, string> syntax = CPBDefaults.syntaxChange;
                    // Each entry is read as piece letter, column, row, with column and row
                    // uppercased to match tile ids, so a known letter followed by "e4" lands on
                    // E4. Entries whose first letter is not a syntaxChange key are skipped; each
                    // needs at least three characters.
                    foreach(string pieceString in value.whiteStart) {
                        if(syntax.ContainsKey(pieceString[0])) {
                            char[] subStrings = pieceString.ToCharArray();
							char tempCol = subStrings[1];
							char tempRow = subStrings[2];
							string tempTile = tempCol.ToString().ToUpper() + tempRow.ToString().ToUpper();
                            AddPiece(tempTile, syntax[pieceString[0]], false);
                        }
                    }

                    foreach(string pieceString in value.blackStart) {
                        if(syntax.ContainsKey(pieceString[0])) {
							char[] subStrings = pieceString.ToCharArray();
							char tempCol = subStrings[1];
							char tempRow = subStrings[2];
							string tempTile = tempCol.ToString().ToUpper() + tempRow.ToString().ToUpper();
                            AddPiece(tempTile, syntax[pieceString[0]], true);
                        }
                    }
				}
			}
		}
	}

    /// <summary>
    /// Any name other than the six listed gives null, which AddPiece treats as nothing to place.
    /// </summary>
    private GameObject getPiecePrefab(string kind)
    {
        GameObject ret = null;
        if(kind == "King") {
            ret = kingPrefab;
        } else if (kind == "Queen") {
            ret = queenPrefab;
        } else if (kind == "Rook") {
            ret = rookPrefab;
        } else if (kind == "Bishop") {
            ret = bishopPrefab;
        } else if (kind == "Knight") {
            ret = knightPrefab;
        } else if (kind == "Pawn") {
            ret = pawnPrefab;
        }
        return ret;
    }

    /// <summary>
    /// The king prefabs must carry a CPBKing component for the cast below to succeed. Returns null
    /// without adding anything when the kind has no prefab.
    /// </summary>
    private CPBPiece AddPiece(string tileID, string kind, bool isBlack) {
        GameObject pieceObject = getPiecePrefab(kind);

        if(pieceObject != null)
        {
            GameObject instance = Instantiate(pieceObject, new Vector3(0, 0, -1), Quaternion.identity);
            CPBPiece script = instance.GetComponent<CPBPiece>();
            script.kind = kind;
            script.tile = tiles[tileID];
            script.isBlack = isBlack;
            script.resetInvalidMoves();
            pieces.Add(script as CPBPiece);
            if(script.kind == "King") {
                if(script.isBlack) {
                    blackKing = (CPBKing)script;
                } else {
                    whiteKing = (CPBKing)script;
                }
            }
            return script;
        }

        return null;
    }

	/// <summary>
	/// Other pieces are deselected and highlights cleared before the new selection is stored.
	/// Reachable tiles are then marked with their tried flag cleared, and the piece's earlier
	/// failed destinations are flagged afterwards, so a tile both reachable and tried ends with
	/// both flags. Assigning null only clears.
	/// </summary>
	public CPBPiece selectedPiece { 
		get { return _selectedPiece; }
		set { 

			foreach(CPBPiece piece in pieces) {
				if(piece != value) {
					piece.isSelected = false;
				}
			}
			ClearPosibleMoves();

			_selectedPiece = value;
            // Highlight the possible places it could go
            if(_selectedPiece != null) {
                string[] possibleMoves = _selectedPiece.calculatePosibleMoves(this);
                foreach(string tileID in possibleMoves) {
                    tiles[tileID].isPreviouslyTriedPosibleMove = false;
                    tiles[tileID].isPosibleMove = true;
                }

                string[] triedMoves = _selectedPiece.triedMoves();
                foreach(string tileID in triedMoves)
                {
                    tiles[tileID].isPreviouslyTriedPosibleMove = true;
                }
            }
		}
	}

	public Dictionary<string, CPBTile> tiles {
		get {
			// Built on first read from the board's child tiles when nothing has assigned it yet.
			if(_tiles == null) {
				_tiles = new Dictionary<string, CPBTile>();
				foreach(Transform child in transform) {
					CPBTile tile = child.gameObject.GetComponent<CPBTile>() as CPBTile;
					if(tile != null) {
						_tiles.Add(tile.id, tile);
					}
				}
			}
			return _tiles;
		}
		private set {
			_tiles = value;
		}
	}

	// Tell the GameManager about this board so it can have a reference that
	// isn't excessively hard-coded:
	void Awake()
	{
		Singleton<CPBGameManager>.Instance.board = this;
	}

	// Use this for initialization
	void Start () {
		pieces = new List<CPBPiece>();
		// A fresh dictionary replaces any built lazily, so ids collected earlier cannot collide
		// with the Add calls below.
		tiles = new Dictionary<string, CPBTile>();
		// isBlack flips after every tile and once more after each column; with an even row count a
		// column ends on its starting colour, so the extra flip starts the next column on the
		// other one, giving a checkerboard with the first tile dark.
		bool isBlack = true;
		int count = 0;

		// Centres start at -3.5 and step by 1, so eight columns and rows span -3.5 to 3.5 around
		// the board's origin.
		float x = -3.5f;
		float y = -3.5f;

		foreach (char col in CPBDefaults.cols) {
			foreach (char row in CPBDefaults.rows) {
				GameObject go = Instantiate(tilePrefab,
				                            new Vector3(x, y, -1),
				                            Quaternion.identity);
				// With worldPositionStays false, the position passed above becomes the tile's
				// local offset from the board.
				go.transform.SetParent(transform, false);

				CPBTile script = go.GetComponent<CPBTile>() as CPBTile; 
				script.isBlack = isBlack;
				script.col = col;
				script.row = row;
				tiles.Add(script.id, script);
				isBlack = !isBlack;
				count += 1;
				y += 1;
			}
			y = -3.5f;
			x += 1;
			isBlack = !isBlack;
		}

		// The edge labels share one parent, so the new-puzzle animation can walk its children to
		// update their rotation.
		boarder = new GameObject("Boarder");
		boarder.transform.SetParent(transform, false);

		x = -3.5f;
		// Each column gets a label below the board at y -4.2 and one above at 4.2; three flips per
		// pass make a column's two labels opposite in colour and start each column opposite to the
		// one before.
		foreach (char col in new char[] { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H' }) {
			GameObject go = Instantiate(horizontalBoarderPrefab,
			                            new Vector3(x, -4.2f, 0),
			                            Quaternion.identity);
			go.transform.SetParent(boarder.transform, false);
			CPBBoarder script = go.GetComponent<CPBBoarder>() as CPBBoarder;
			script.isBlack = isBlack;
			script.label = col.ToString();

			isBlack = !isBlack;

			GameObject go_1 = Instantiate(horizontalBoarderPrefab,
			                            new Vector3(x, 4.2f, 0),
			                            Quaternion.identity);
			go_1.transform.SetParent(boarder.transform, false);
			CPBBoarder script_1 = go_1.GetComponent<CPBBoarder>() as CPBBoarder;
			script_1.isBlack = isBlack;
			script_1.label = col.ToString();
			x += 1;
			isBlack = !isBlack;
			isBlack = !isBlack;
		}
		y = -3.5f;
		// Row labels repeat the same pattern at x -4.2 and 4.2.
		foreach (char row in new char[] { '1', '2', '3', '4', '5', '6', '7', '8' }) {
			GameObject go = Instantiate(verticalBoarderPrefab,
			                            new Vector3(-4.2f, y, 0),
			                            Quaternion.identity);
			go.transform.SetParent(boarder.transform, false);
			CPBBoarder script = go.GetComponent<CPBBoarder>() as CPBBoarder;
			script.isBlack = isBlack;
			script.label = row.ToString();
			isBlack = !isBlack;

			GameObject go_1 = Instantiate(verticalBoarderPrefab,
			                            new Vector3(4.2f, y, 0),
			                            Quaternion.identity);
			go_1.transform.SetParent(boarder.transform, false);
			CPBBoarder script_1 = go_1.GetComponent<CPBBoarder>() as CPBBoarder;
			script_1.isBlack = isBlack;
			script_1.label = row.ToString();
			y += 1;
			isBlack = !isBlack;
			isBlack = !isBlack;
		}
	}

	// Update is called once per frame
	public void Update () {
        // The move is driven only while a puzzle is loaded; otherwise any leftover move is
        // dropped.
        if (isMoving && puzzle != null)
        {
            currentMove.Update();
        }
        else
        {
            _currentMove = null;
        }		
	}

    /// <summary>
    /// Without a selected piece nothing happens. The new move is only judged later, when isMoving
    /// is set to false; a tileID that is not a tile key throws KeyNotFoundException.
    /// </summary>
    public void makeMove(string tileID)
    {
        if(selectedPiece != null)
        {
            CPBTile _destinationTile = tiles[tileID];
            currentMove = new CPBMove(selectedPiece, _destinationTile);
            ClearPosibleMoves();
        }
    }
    
	/// <summary>
	/// Clears only isPosibleMove; hint and tried flags stay as they are.
	/// </summary>
	public void ClearPosibleMoves() {
		foreach(KeyValuePair<string, CPBTile> kvp in tiles) {
			kvp.Value.isPosibleMove = false;
		}
	}
}
