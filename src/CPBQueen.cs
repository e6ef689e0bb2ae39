/*
 * Implements queen movement and the queen's part in pin detection. calculatePosibleMoves walks
 * eight rays from the queen's tile, collecting empty tiles and stopping at the first occupied one,
 * which is kept only if it holds an enemy; the result then goes through removeInvalidTiles.
 * isPinned calls isThisPiecePreventingCheck on enemy queens. That method walks from the queen
 * toward the given king along a shared diagonal, row or column, using pinnedHelper at each tile,
 * and reports whether the moving piece is the sole blocker that the proposed move would remove.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using FullSerializer;

public class CPBQueen : CPBPiece {

    public override bool isThisPiecePreventingCheck(string originTID, string destTID, string kingTID) {
        // A move onto the queen's own tile captures it, so such a move can never leave the king
        // exposed to this queen.
        if(destTID == tile.id) {
            return false;
        }

        char[] cols = CPBDefaults.cols;
        char[] rows = CPBDefaults.rows;
        int colI = Array.IndexOf(cols,col);
        int rowI = Array.IndexOf(rows,row);
        // A tile ID is a column character followed by a row character, so [0] and [1] index into
        // the column and row arrays.
        int kingColI = Array.IndexOf(cols,kingTID[0]);
        int kingRowI = Array.IndexOf(rows,kingTID[1]);
        int originColI = Array.IndexOf(cols,originTID[0]);
        int originRowI = Array.IndexOf(rows,originTID[1]);
        int destColI = Array.IndexOf(cols,destTID[0]);
        int destRowI = Array.IndexOf(rows,destTID[1]);

        string checkTID;
        bool foundOrigin = false;

        // Diagnol
        var detaRow = kingRowI  - rowI;
        var detaCol = kingColI  - colI;
        // A diagonal exists when the row and column distances to the king are equal, and the
        // divisions turn each distance into a step of +1 or -1. For example, a queen at column 0,
        // row 0 and a king at 3,3 give steps of 1,1, so the walk visits 1,1, then 2,2, then 3,3.
        if(Mathf.Abs(detaRow) == Mathf.Abs(detaCol)) {
            int xDueToRow = detaRow/Mathf.Abs(detaRow);
            int xDueToColumn =  detaCol/Mathf.Abs(detaCol);

            for(int i = 1; 
                (rowI+i*xDueToRow >= 0 &&
                rowI+i*xDueToRow < rows.Length) &&
                colI+i*xDueToColumn >= 0 && 
                colI+i*xDueToColumn < cols.Length;i++) {
                checkTID = cols[colI+i*xDueToColumn].ToString()+rows[rowI+i*xDueToRow].ToString();

                // foundOrigin is set before pinnedHelper runs, because the origin tile still holds
                // the moving piece. With the origin at 2,2, tile 1,1 empty and the destination off
                // the line, the walk reaches the king at 3,3 and returns true.
                if(checkTID == originTID) {
                    foundOrigin = true;
                }

                var phr = pinnedHelper(checkTID,originTID,destTID,kingTID);
                if(phr == pinnedHelperReturn.shouldBreak) {
                    break;
                } else if(phr == pinnedHelperReturn.foundCheck) {
                    // Reaching the king returns whether the moving piece was passed; true means
                    // its departure would open this line.
                    return foundOrigin;
                }
            }
        }


        // Straight
        else if(kingRowI == rowI && originRowI == rowI) {    // Hor
            // Straight lines are tested only when there is no diagonal, and only when the origin
            // shares the row with both queen and king. A piece moving from elsewhere cannot
            // unblock this line.
            int xDueToColumn = (kingColI  - colI)/Mathf.Abs(kingColI  - colI);
            for(int i = colI + xDueToColumn;
                i >= 0 && i < cols.Length ;i +=xDueToColumn) {
                checkTID = cols[i].ToString()+rows[rowI].ToString();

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
        } else if(kingColI == colI && originColI == colI) {   // Vert
            // Column case: it steps through row indices toward the king by the same rule as the
            // row walk.
            int xDueToRow =  (kingRowI  - rowI)/Mathf.Abs(kingRowI  - rowI);
            for(int i = rowI + xDueToRow; 
                i >= 0 && i < rows.Length ;i +=xDueToRow) {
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

        // No shared line, another blocker, or a destination still on the line all end here with
        // false.
        return false;
    }



    public override string[] calculatePosibleMoves(CPBBoard board) {

        char[] cols = CPBDefaults.cols;
        char[] rows = CPBDefaults.rows;
        int rowI = Array.IndexOf(rows,row);
        int colI = Array.IndexOf(cols,col);
        List<string> posMoves = new List<string>();

        string myPosID;
        CPBTile aTile = null;

        // Vertical
        int i = 0;
        // Each ray starts one tile away and ends at the board edge, at the first friendly piece
        // (excluded) or at the first enemy (included). These first two loops walk down and up the
        // queen's column, and the next two walk left and right along its row.
        for(i = rowI-1; i >= 0 ; i--) {
            myPosID = col.ToString()+rows[i].ToString();
            aTile = board.tiles[myPosID];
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
        for(i = rowI+1; i < rows.Length ; i++) {
            myPosID = col.ToString()+rows[i].ToString();
            aTile = board.tiles[myPosID];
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
        for(i = colI-1; i >= 0 ; i--) {
            myPosID = cols[i].ToString()+row.ToString();
            aTile = board.tiles[myPosID];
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
        for(i = colI+1; i < cols.Length ; i++) {
            myPosID = cols[i].ToString()+row.ToString();
            aTile = board.tiles[myPosID];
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

        // Diagnol
        i = 1;
        // The diagonal rays use one offset i for both row and column, so i is reset to 1 before
        // each loop.
        while(rowI-i >= 0 && colI-i >= 0) {
            myPosID = cols[colI-i].ToString()+rows[rowI-i].ToString();
            aTile = board.tiles[myPosID];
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
            i++;
        }
        i = 1;
        while(rowI+i < rows.Length && colI-i >= 0) {
            myPosID = cols[colI-i].ToString()+rows[rowI+i].ToString();
            aTile = board.tiles[myPosID];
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
            i++;
        }
        i = 1;
        while(rowI+i < rows.Length && colI+i < cols.Length) {
            myPosID = cols[colI+i].ToString()+rows[rowI+i].ToString();
            aTile = board.tiles[myPosID];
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
            i++;
        }
        i = 1;
        while(rowI-i >= 0 && colI+i < cols.Length) {
            myPosID = cols[colI+i].ToString()+rows[rowI-i].ToString();
            aTile = board.tiles[myPosID];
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
            i++;
        }

        // Candidates from all eight rays are filtered together for pins.
        posMoves = removeInvalidTiles(posMoves);
        return posMoves.ToArray();
    }



}
