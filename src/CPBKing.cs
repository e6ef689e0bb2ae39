/*
 * Lists a king's candidate tiles: each of the eight neighbouring squares that lies on the board
 * and is empty or holds an opposing piece. It adds the castling targets when the king stands on E8
 * for black or E1 for white with the squares between it and the corner empty and its own Rook in
 * that corner. Diagonal neighbours are checked inside the vertical blocks because they share that
 * row bound. The collected tile ids, column char then row char, are filtered by the inherited
 * removeInvalidTiles before being returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;



using UnityEngine;

public class CPBKing : CPBPiece
{

    override public string[] calculatePosibleMoves(CPBBoard board)
    {

        char[] cols = CPBDefaults.cols;
        char[] rows = CPBDefaults.rows;

        // Index positions in the CPBDefaults arrays locate the king; each neighbour is built by
        // adding or subtracting one from these indexes.
        int rowIndex = Array.IndexOf(rows, row);
        int colIndex = Array.IndexOf(cols, col);



        string t;

        List<string> posMoves = new List<string>();

        CPBTile ts = null;

        // up
        if (rowIndex > 0)
        {
            // Guarded by rowIndex > 0 so rows[rowIndex - 1] stays in range; at row index 0 the
            // whole upper line, both upper diagonals included, is skipped.
            t = "" + cols[colIndex] + rows[rowIndex - 1];
            ts = board.tiles[t];
            // An occupied tile is a candidate only as a capture of the other colour, while an
            // empty neighbour is always added.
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

                // up left
                if (colIndex > 0)
                {
                    // The colIndex > 0 bound keeps cols[colIndex - 1] in range; a king in the
                    // first column gets no left-side tiles at all.
                    t = "" + cols[colIndex - 1] + rows[rowIndex - 1];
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
                //up right
                if (colIndex < cols.Length - 1)
                {
                    t = "" + cols[colIndex + 1] + rows[rowIndex - 1];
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
            }

        //left
        if (colIndex > 0)
        {
            // Sideways moves need only a column check because they stay on the king's own row.
            t = "" + cols[colIndex - 1] + rows[rowIndex];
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
        //right
        if (colIndex < cols.Length - 1)
        {
            t = "" + cols[colIndex + 1] + rows[rowIndex];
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
        // down
        if (rowIndex < rows.Length -1)
        {
            // rowIndex < rows.Length - 1 keeps rows[rowIndex + 1] in range; at the last row index
            // the lower line and both lower diagonals are skipped.
            t = "" + cols[colIndex] + rows[rowIndex + 1];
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

            // down left
            if (colIndex > 0)
            {
                t = "" + cols[colIndex - 1] + rows[rowIndex + 1];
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
            //down right
            if (colIndex < cols.Length - 1)
            {
                t = "" + cols[colIndex + 1] + rows[rowIndex + 1];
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
        }

        // Castling targets are added directly, without the neighbour checks above, but they still
        // pass through the final filter with the rest.
        if (col == 'E')
        {
            if (isBlack) { 
                if (row == '8')
                {
                    //black castle kings
                    if (!board.tiles["F8"].hasPiece &&
                       !board.tiles["G8"].hasPiece &&
                       board.tiles["H8"].hasPiece)
                    {
                        // With F8 and G8 empty and H8 occupied, the H8 piece must also be black
                        // and of kind "Rook" for G8 to be offered as the king-side target.
                        if (board.tiles["H8"].piece.isBlack &&
                           board.tiles["H8"].piece.kind == "Rook")
                        {
                            posMoves.Add("G8");
                        }
                    }
                    //black castle queen
                    if (!board.tiles["B8"].hasPiece &&
                           !board.tiles["C8"].hasPiece &&
                           !board.tiles["D8"].hasPiece &&
                            board.tiles["A8"].hasPiece &&
                           board.tiles["A8"].piece.isBlack &&
                           board.tiles["A8"].piece.kind == "Rook")
                    {
                        // The queen side needs B8, C8 and D8 empty and a black Rook on A8, and it
                        // offers C8, two columns left of the king.
                        posMoves.Add("C8");
                    }
                }
            }
            else
            {
                // White mirrors the black checks on row 1, requiring non-black Rooks on H1 or A1
                // and offering G1 or C1.
                if (row == '1')
                {
                    //white castle kings
                    if (!board.tiles["F1"].hasPiece &&
                       !board.tiles["G1"].hasPiece &&
                       board.tiles["H1"].hasPiece)
                    {
                        if (!board.tiles["H1"].piece.isBlack &&
                           board.tiles["H1"].piece.kind == "Rook")
                        {
                            posMoves.Add("G1");
                        }
                    }
                    //white castle queen
                    if (!board.tiles["B1"].hasPiece &&
                           !board.tiles["C1"].hasPiece &&
                           !board.tiles["D1"].hasPiece &&
                            board.tiles["A1"].hasPiece &&
                           !board.tiles["A1"].piece.isBlack &&
                           board.tiles["A1"].piece.kind == "Rook")
                    {
                        posMoves.Add("C1");
                    }
                }
            }
            
        }

        // removeInvalidTiles from CPBPiece receives the full list, castling targets included.
        posMoves = removeInvalidTiles(posMoves);
        return posMoves.ToArray();
    }
}
