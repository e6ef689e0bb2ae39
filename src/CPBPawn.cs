/*
 * Computes the tiles a pawn may move to, as column-plus-row ID strings that key into board.tiles.
 * White pawns advance toward higher indices of CPBDefaults.rows and black pawns toward lower ones,
 * and each colour's branch mirrors the other. Candidates are gathered for diagonal captures, the
 * single and double forward step, and en passant. The list is then passed to the inherited
 * removeInvalidTiles, which drops moves that would expose the king while the pawn is selected or
 * being examined by the AI.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using FullSerializer;

public class CPBPawn : CPBPiece {

    public override string[] calculatePosibleMoves(CPBBoard board) {
        char[] cols = CPBDefaults.cols;
        char[] rows = CPBDefaults.rows;
        // Both indices come from the pawn's current tile, so every lookup below assumes the pawn
        // sits on a tile whose row and column appear in the default arrays.
        int ri = Array.IndexOf(rows, row);
        int ci = Array.IndexOf(cols, col);

        string myPosID;
        List<string> posMoves = new List<string>();
        CPBTile aWhiteTile = null;

        if(!isBlack) {

            // A white pawn on the last row gets no moves at all, and this guard keeps every ri+1
            // lookup below inside the row array.
            if(ri < rows.Length - 1) {

                //attack pieces
                if(ci < cols.Length - 1) {
                    // A diagonal is offered only when its tile holds a black piece, so an empty
                    // diagonal is never a move here.
                    myPosID = cols[ci+1].ToString()+rows[ri+1].ToString();
                    aWhiteTile = board.tiles[myPosID];
                    if(aWhiteTile.hasPiece&&aWhiteTile.piece.isBlack){
                        posMoves.Add(myPosID);
                    }
                }
                if(ci > 0) {
                    myPosID = cols[ci-1].ToString()+rows[ri+1].ToString();
                    aWhiteTile = board.tiles[myPosID];
                    if(aWhiteTile.hasPiece&&aWhiteTile.piece.isBlack ) {
                        posMoves.Add(myPosID);
                    }
                }

                //foward
                myPosID = cols[ci].ToString()+rows[ri+1].ToString();
                aWhiteTile = board.tiles[myPosID];
                // A forward step needs an empty tile, and a piece of either colour blocks it, so
                // pawns never capture straight ahead.
                if(!aWhiteTile.hasPiece) {
                    posMoves.Add(myPosID);
                }

                //double skip on first move
                if(row=='2') {
                    // From row '2', both the two-ahead and the one-ahead tiles must be empty. The
                    // target ID is rebuilt at the end because the intermediate check overwrote
                    // myPosID.
                    myPosID = cols[ci].ToString()+rows[ri+2].ToString();
                    aWhiteTile = board.tiles[myPosID];
                    if(!aWhiteTile.hasPiece) {
                        myPosID = cols[ci].ToString()+rows[ri+1].ToString();
                        aWhiteTile = board.tiles[myPosID];
                        if(!aWhiteTile.hasPiece) {
                            myPosID = cols[ci].ToString()+rows[ri+2].ToString();
                            posMoves.Add(myPosID);
                        }
                    }
                }

                //en-passant
                if(row=='5') {

                    //left
                    if(ci-1>=0) {
                        // En passant from row '5': an adjacent enemy pawn flagged didMoveLast
                        // allows a move to the empty tile one row ahead in that pawn's column.
                        myPosID = cols[ci-1].ToString()+rows[ri];
                        aWhiteTile = board.tiles[myPosID];
                        if(aWhiteTile.hasPiece && aWhiteTile.piece.didMoveLast && aWhiteTile.piece.isBlack!=isBlack && aWhiteTile.piece.kind=="Pawn") {
                            myPosID = cols[ci-1].ToString()+rows[ri+1];
                            aWhiteTile = board.tiles[myPosID];
                            if(!aWhiteTile.hasPiece) {
                                posMoves.Add(myPosID);
                            }
                        }
                    }

                    //right
                    if(ci+1 < cols.Length) {
                        myPosID = cols[ci+1].ToString()+rows[ri];
                        aWhiteTile = board.tiles[myPosID];
                        if(aWhiteTile.hasPiece && aWhiteTile.piece.didMoveLast && aWhiteTile.piece.isBlack!=isBlack && aWhiteTile.piece.kind=="Pawn") {
                            myPosID = cols[ci+1].ToString()+rows[ri+1];
                            aWhiteTile = board.tiles[myPosID];
                            if(!aWhiteTile.hasPiece) {
                                posMoves.Add(myPosID);
                            }
                        }
                    }
                }
            }

        } else {
            // Black mirrors the white logic. ri > 0 keeps every ri-1 lookup in range, and captures
            // target tiles holding white pieces.
            if(ri > 0) {

                //attack pieces
                if(ci < cols.Length - 1) {
                    myPosID = cols[ci+1].ToString()+rows[ri-1].ToString();
                    aWhiteTile = board.tiles[myPosID];
                    if(aWhiteTile.hasPiece && !aWhiteTile.piece.isBlack) {
                        posMoves.Add(myPosID);
                    }
                }
                if(ci > 0) {
                    myPosID = cols[ci-1].ToString()+rows[ri-1].ToString();
                    aWhiteTile = board.tiles[myPosID];
                    if(aWhiteTile.hasPiece && !aWhiteTile.piece.isBlack) {
                        posMoves.Add(myPosID);
                    }
                }

                //foward
                myPosID = cols[ci].ToString()+rows[ri-1].ToString();
                aWhiteTile = board.tiles[myPosID];
                if(!aWhiteTile.hasPiece) {
                    posMoves.Add(myPosID);
                }

                //double skip on first move
                if(row=='7') {
                    // Black's double step starts from row '7' and needs the same two empty tiles
                    // as white's.
                    myPosID = cols[ci].ToString()+rows[ri-2].ToString();
                    aWhiteTile = board.tiles[myPosID];
                    if(!aWhiteTile.hasPiece) {
                        myPosID = cols[ci].ToString()+rows[ri-1].ToString();
                        aWhiteTile = board.tiles[myPosID];
                        if(!aWhiteTile.hasPiece) {
                            myPosID = cols[ci].ToString()+rows[ri-2].ToString();
                            posMoves.Add(myPosID);
                        }
                    }
                }

                //en-passant
                if(row=='4') {

                    //left
                    if(ci-1>=0) {
                        // Black's en passant applies from row '4' and lands one row lower in the
                        // enemy pawn's column.
                        myPosID = cols[ci-1].ToString()+rows[ri];
                        aWhiteTile = board.tiles[myPosID];
                        if(aWhiteTile.hasPiece && aWhiteTile.piece.didMoveLast && aWhiteTile.piece.isBlack!=isBlack && aWhiteTile.piece.kind=="Pawn") {
                            myPosID = cols[ci-1].ToString()+rows[ri-1];
                            aWhiteTile = board.tiles[myPosID];
                            if(!aWhiteTile.hasPiece) {
                                posMoves.Add(myPosID);
                            }
                        }
                    }

                    //right
                    if(ci+1 < cols.Length) {
                        myPosID = cols[ci+1].ToString()+rows[ri];
                        aWhiteTile = board.tiles[myPosID];
                        if(aWhiteTile.hasPiece && aWhiteTile.piece.didMoveLast && aWhiteTile.piece.isBlack!=isBlack && aWhiteTile.piece.kind=="Pawn") {
                            myPosID = cols[ci+1].ToString()+rows[ri-1];
                            aWhiteTile = board.tiles[myPosID];
                            if(!aWhiteTile.hasPiece) {
                                posMoves.Add(myPosID);
                            }
                        }
                    }
                }
            }
        }


        // Filtering runs only after all candidates are collected; removeInvalidTiles edits and
        // returns the same list.
        posMoves = removeInvalidTiles(posMoves);
        return posMoves.ToArray();
    }

}
