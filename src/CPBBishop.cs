/*
 * Generates a bishop's moves by walking the four diagonals outward from its square. Each walk
 * stops at the board edge or at the first occupied tile, and that tile is kept only as a capture
 * of the other colour. The list is then filtered through the inherited removeInvalidTiles. The
 * bishop can also check whether it lines up, along the diagonal toward a king, through a moving
 * piece's origin tile, using the inherited pinnedHelper to decide when the scan stops or has
 * reached check. Tile ids are a column char followed by a row char from CPBDefaults, such as "C4".
 */
using System;
using System.Collections.Generic;
using System.Linq;



using UnityEngine;

public class CPBBishop : CPBPiece
{

    /// <summary>
    /// Returns true only when the diagonal from this bishop toward kingTID passes originTID before
    /// pinnedHelper reports check; a king that doesn't share a diagonal with the bishop yields
    /// false.
    /// </summary>
    override public bool isThisPiecePreventingCheck(string originTID, string destTID, string kingTID)
    {
        // A move that lands on this bishop's own tile captures it, so the bishop is not counted as
        // holding the line.
        if (destTID == tile.id)
        {
            return false;
        }
        char[] cols = CPBDefaults.cols;
        char[] rows = CPBDefaults.rows;

        int i = Array.IndexOf(cols, col);
        int k = Array.IndexOf(rows, row);


        int kingI = Array.IndexOf(cols, kingTID[0]);
        int kingK = Array.IndexOf(rows, kingTID[1]);

        string t;
        bool isOriginPiece = false;

        int vertMove = (kingK - k);
        int horzMove = (kingI - i);
        // Equal row and column distances mean the king shares a diagonal; for example, a bishop at
        // index (2,2) and a king at (5,5) give unit steps of +1 and +1.
        if (Mathf.Abs(vertMove) == Mathf.Abs(horzMove))
        {
            // Dividing each distance by its absolute value reduces it to a unit step of +1 or -1.
            int vertDir = vertMove / Mathf.Abs(vertMove);
            int horzDir = horzMove / Mathf.Abs(horzMove);
            for (int count = 1;
                k + count * vertDir < rows.Length && k + count * vertDir >= 0 && i + count * horzDir >= 0 && i + count * horzDir < cols.Length;
                count++)
            {
                t = "" + cols[i + count * horzDir] + rows[k + count * vertDir];
                if (t == originTID)
                {
                    // Once the origin tile is passed this flag stays true, so a check reported
                    // further along the line makes the method return true.
                    isOriginPiece = true;
                }
                pinnedHelperReturn helperAnswer = pinnedHelper(t, originTID, destTID, kingTID);
                if (helperAnswer == pinnedHelperReturn.shouldBreak)
                {
                    break;
                }
                if (helperAnswer == pinnedHelperReturn.foundCheck)
                {
                    return isOriginPiece;
                }
            }

        }



        return false;
    }


    override public string[] calculatePosibleMoves(CPBBoard board)
    {

        char[] cols = CPBDefaults.cols;
        char[] rows = CPBDefaults.rows;

        int rowIndex = Array.IndexOf(rows, row);
        int colIndex = Array.IndexOf(cols, col);

        string t;

        List<string> posMoves = new List<string>();

        CPBTile ts = null;

        //Up Left
        for (int i = 1; rowIndex - i >= 0 && colIndex - i >= 0; i++)
        {
            t = "" + cols[colIndex - i] + rows[rowIndex - i];
            ts = board.tiles[t];
            // The first occupied tile ends this diagonal and is kept only when it holds the other
            // colour's piece; empty tiles before it are all kept.
            if (ts.hasPiece)
            {
                if (ts.piece.isBlack != isBlack)
                {
                    posMoves.Add(t);
                }
                break;

            }
            posMoves.Add(t);
        }

        //Down Left
        for (int i = 1; rowIndex + i < rows.Length && colIndex - i >= 0; i++)
        {
            t = "" + cols[colIndex - i] + rows[rowIndex + i];
            ts = board.tiles[t];
            if (ts.hasPiece)
            {
                if (ts.piece.isBlack != isBlack)
                {
                    posMoves.Add(t);
                }
                break;

            }
            posMoves.Add(t);
        }

        //Down Right

        for (int i = 1; rowIndex + i < rows.Length && colIndex + i < cols.Length; i++)
        {
            t = "" + cols[colIndex + i] + rows[rowIndex + i];
            ts = board.tiles[t];
            if (ts.hasPiece)
            {
                if (ts.piece.isBlack != isBlack)
                {
                    posMoves.Add(t);
                }
                break;

            }
            posMoves.Add(t);
        }

        //Up Right
        for (int i = 1; rowIndex - i >= 0 && colIndex + i < cols.Length; i++)
        {
            t = "" + cols[colIndex + i] + rows[rowIndex - i];
            ts = board.tiles[t];
            if (ts.hasPiece)
            {
                if (ts.piece.isBlack != isBlack)
                {
                    posMoves.Add(t);
                }
                break;

            }
            posMoves.Add(t);
        }

        // All four diagonals' candidates go through the inherited removeInvalidTiles before
        // becoming the returned array.
        posMoves = removeInvalidTiles(posMoves);
        return posMoves.ToArray();
    }
}
