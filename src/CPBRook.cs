/*
 * Implements rook movement and the rook's part in pin detection, using only rows and columns.
 * calculatePosibleMoves walks four straight rays, stopping at the edge, at a friendly piece or on
 * an enemy capture, and then filters the result through removeInvalidTiles.
 * isThisPiecePreventingCheck walks from the rook toward the king and returns true only when the
 * moving piece's origin is passed and nothing else, not even the destination, lies before the
 * king.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using FullSerializer;

public class CPBRook : CPBPiece {

    public override bool isThisPiecePreventingCheck(string originTID, string destTID, string kingTID) {
        // A move that captures this rook can't expose the king to it.
        if(destTID == tile.id) {
            return false;
        }

        char[] cols = CPBDefaults.cols;
        char[] rows = CPBDefaults.rows;
        int colI = Array.IndexOf(cols,col);
        int rowI = Array.IndexOf(rows,row);
        int kingColI = Array.IndexOf(cols,kingTID[0]);
        int kingRowI = Array.IndexOf(rows,kingTID[1]);
        int originColI = Array.IndexOf(cols,originTID[0]);
        int originRowI = Array.IndexOf(rows,originTID[1]);
        int destColI = Array.IndexOf(cols,destTID[0]);
        int destRowI = Array.IndexOf(rows,destTID[1]);

        string checkTID;
        bool foundOrigin = false;

        // Straight
        if(kingRowI == rowI && originRowI == rowI) {
            // This case applies only when rook, king and origin share a row, and the division
            // yields a step of +1 or -1. For example, a rook at column 0 and a king at column 4
            // give a step of 1, so columns 1 to 4 are visited.
            int deltaColumnxy = (kingColI  - colI)/Mathf.Abs(kingColI  - colI);
            for(int i = colI + deltaColumnxy;
                i >= 0 && i < cols.Length ;i += deltaColumnxy) {
                checkTID = cols[i].ToString()+rows[rowI].ToString();

                // The origin tile still holds the moving piece, so pinnedHelper ignores it, and
                // foundOrigin records that it was passed.
                if(checkTID == originTID) {
                    foundOrigin = true;
                }

                var phr = pinnedHelper(checkTID,originTID,destTID,kingTID);
                if(phr == pinnedHelperReturn.shouldBreak) {
                    break;
                } else if(phr == pinnedHelperReturn.foundCheck) {
                    return foundOrigin;
                }
            }
        } else if(kingColI == colI && originColI == colI) {
            // Column case: it steps through row indices toward the king.
            int deltaRowxy =  (kingRowI  - rowI)/Mathf.Abs(kingRowI  - rowI);
            for(int i = rowI + deltaRowxy; 
                i >= 0 && i < rows.Length ;i +=deltaRowxy) {
                checkTID = cols[colI].ToString()+rows[i].ToString();

                if(checkTID == originTID) {
                    foundOrigin = true;
                }

                var phr = pinnedHelper(checkTID,originTID,destTID,kingTID);
                if(phr == pinnedHelperReturn.shouldBreak) {
                    break;
                } else if(phr == pinnedHelperReturn.foundCheck) {
                    return foundOrigin;
                }
            }
        }

        // Any other arrangement cannot make a rook pin, so the move is allowed.
        return false;
    }

    public override string[] calculatePosibleMoves(CPBBoard board){

        char[] cols = CPBDefaults.cols;
        char[] rows = CPBDefaults.rows;
        int rowI = Array.IndexOf(rows,row);
        int colI = Array.IndexOf(cols,col);
        List<string> posMoves = new List<string>();

        // Walks down, then up, the rook's column, stopping at the edge, at a friendly piece
        // (excluded) or at an enemy (included as a capture).
        for(int i = rowI-1; i >= 0 ; i--) {
            string myPosID = col.ToString()+rows[i].ToString();
            CPBTile aTile = board.tiles[myPosID];
            if(aTile.hasPiece) {
                if(aTile.piece.isBlack == isBlack) {
                    break;
                } else {
                    posMoves.Add(myPosID);
                    break;
                }
            } else {
                posMoves.Add(myPosID);
            }
        }
        for(int i = rowI+1; i < rows.Length ; i++) {
            string myPosID = col.ToString()+rows[i].ToString();
            CPBTile aTile = board.tiles[myPosID];
            if(aTile.hasPiece) {
                if(aTile.piece.isBlack == isBlack) {
                    break;
                } else {
                    posMoves.Add(myPosID);
                    break;
                }
            } else {
                posMoves.Add(myPosID);
            }
        }
        // Walks left, then right, along the row by the same stopping rule.
        for(int i = colI-1; i >= 0 ; i--) {
            string myPosID = cols[i].ToString()+row.ToString();
            CPBTile aTile = board.tiles[myPosID];
            if(aTile.hasPiece) {
                if(aTile.piece.isBlack == isBlack) {
                    break;
                } else {
                    posMoves.Add(myPosID);
                    break;
                }
            } else {
                posMoves.Add(myPosID);
            }
        }
        for(int i = colI+1; i < cols.Length ; i++) {
            string myPosID = cols[i].ToString()+row.ToString();
            CPBTile aTile = board.tiles[myPosID];
            if(aTile.hasPiece) {
                if(aTile.piece.isBlack == isBlack) {
                    break;
                } else {
                    posMoves.Add(myPosID);
                    break;
                }
            } else {
                posMoves.Add(myPosID);
            }
        }

        // The four rays' candidates are filtered for pins before returning.
        posMoves = removeInvalidTiles(posMoves);
        return posMoves.ToArray();
    }
}
