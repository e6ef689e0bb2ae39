/*
 * Lists a knight's candidate tiles by trying each of the eight L-shaped offsets from its current
 * square: two rows and one column, or one row and two columns. Each offset is range-checked
 * against the CPBDefaults row and column arrays before the tile id is built. A tile is kept when
 * it is empty or holds a piece of the other colour. Knights jump, so no tile between origin and
 * target is examined, and the result goes through the inherited removeInvalidTiles before being
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;



using UnityEngine;

public class CPBKnight : CPBPiece
{

    override public string[] calculatePosibleMoves(CPBBoard board)
    {

        char[] cols = CPBDefaults.cols;
        char[] rows = CPBDefaults.rows;

        // Each offset adds to these indexes. For example, from row index 0, column index 1, only
        // row 2 column 0, row 2 column 2 and row 1 column 3 pass the bounds checks, leaving three
        // candidates.
        int rowIndex = Array.IndexOf(rows, row);
        int colIndex = Array.IndexOf(cols, col);



        string t;

        List<string> posMoves = new List<string>();

        CPBTile ts = null;
        //up 2 left 1
        if (rowIndex - 2 >= 0 && colIndex - 1 >= 0)
        {
            // The bounds check above keeps both array indexes in range before this id is built.
            t = "" + cols[colIndex - 1] + rows[rowIndex - 2];
            ts = board.tiles[t];
            // A piece of the same colour blocks the target, while an opposing piece makes it a
            // capture.
            if (ts.hasPiece)
            {
                if (ts.piece.isBlack != isBlack)
                {
                    posMoves.Add(t);
                }
            }
            else
            {
                posMoves.Add(t);
            }
        }
        //up 2 right 1
        if (rowIndex-2 >= 0 && colIndex + 1 < cols.Length)
        {
            t = "" + cols[colIndex + 1] + rows[rowIndex-2];
            ts = board.tiles[t];
            if (ts.hasPiece)
            {
                if (ts.piece.isBlack != isBlack)
                {
                    posMoves.Add(t);
                }
            }
            else
            {
                posMoves.Add(t);
            }
        }
        //down 2 left 1
        if (rowIndex +2 < rows.Length && colIndex-1  >= 0)
        {
            t = "" + cols[colIndex -1] + rows[rowIndex +2];
            ts = board.tiles[t];
            if (ts.hasPiece)
            {
                if (ts.piece.isBlack != isBlack)
                {
                    posMoves.Add(t);
                }
            }
            else
            {
                posMoves.Add(t);
            }
        }
        //down 2 right 1
        if ( rowIndex + 2 < rows.Length && colIndex + 1 < cols.Length)
        {
            t = "" + cols[colIndex + 1] + rows[rowIndex + 2];
            ts = board.tiles[t];
            if (ts.hasPiece)
            {
                if (ts.piece.isBlack != isBlack)
                {
                    posMoves.Add(t);
                }
            }
            else
            {
                posMoves.Add(t);
            }
        }
        //up 1 left 2
        if (rowIndex - 1 >= 0 && colIndex - 2 >= 0)
        {
            t = "" + cols[colIndex - 2] + rows[rowIndex - 1];
            ts = board.tiles[t];
            if (ts.hasPiece)
            {
                if (ts.piece.isBlack != isBlack)
                {
                    posMoves.Add(t);
                }
            }
            else
            {
                posMoves.Add(t);
            }
        }
        //up 1 right 2
        if (rowIndex - 1 >= 0 && colIndex + 2 < cols.Length)
        {
            t = "" + cols[colIndex + 2] + rows[rowIndex-1];
            ts = board.tiles[t];
            if (ts.hasPiece)
            {
                if (ts.piece.isBlack != isBlack)
                {
                    posMoves.Add(t);
                }
            }
            else
            {
                posMoves.Add(t);
            }
        }
        //down 1 left 2
        if (rowIndex + 1 < rows.Length && colIndex - 2 >= 0)
        {
            t = "" + cols[colIndex - 2] + rows[rowIndex +1];
            ts = board.tiles[t];
            if (ts.hasPiece)
            {
                if (ts.piece.isBlack != isBlack)
                {
                    posMoves.Add(t);
                }
            }
            else
            {
                posMoves.Add(t);
            }
        }
        //down 1 right 2
        if (rowIndex + 1 < rows.Length && colIndex + 2 < cols.Length)
        {
            t = "" + cols[colIndex + 2] + rows[rowIndex + 1];
            ts = board.tiles[t];
            if (ts.hasPiece)
            {
                if (ts.piece.isBlack != isBlack)
                {
                    posMoves.Add(t);
                }
            }
            else
            {
                posMoves.Add(t);
            }
        }


        // The eight candidates, in the order checked above, are filtered by the inherited
        // removeInvalidTiles before conversion to the returned array.
        posMoves = removeInvalidTiles(posMoves);
        return posMoves.ToArray();
    }

}
