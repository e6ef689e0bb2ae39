/*
 * Represents one square of the board. It finds the live piece among its child objects and shows a
 * move indicator that turns gray once a move has been tried. It picks its color with selection
 * first, then hint, then base shade. Its id is the column character followed by the row character,
 * which also becomes the GameObject name. Clicking a square whose indicator is showing asks the
 * board to move there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CPBTile : MonoBehaviour
{
    public GameObject posibleMoveIndicator;
    bool _hasPiece;
    bool _isPreviouslyTriedPosibleMove;
    bool _isBlack;
    bool _isSelected;
    bool _isHint;
    string _id;
    char _row;
    char _col;
    bool isSetUpForBlack;

    public CPBPiece piece
    {
        get
        {
            // Returns the first child tagged "Piece" whose isAlive is true, or null if none is
            // found. Captured pieces can therefore stay parented here without counting. The setter
            // ignores its value.
            List<CPBPiece> foundPieces = new List<CPBPiece>();
            foreach (Transform child in transform)
            {
                if (child.tag.Equals("Piece"))
                {
                    CPBPiece piece = child.GetComponent<CPBPiece>();
                    if (piece.isAlive)
                        foundPieces.Add(piece);
                }
            }
            if (foundPieces.Count > 0)
            {
                return foundPieces[0];
            }
            else
            {
                return null;
            }
        }
        set
        { }
    }

    public bool hasPiece
    {
        get
        {
            return piece != null;
        }
        set
        {
        }
    }

    public bool isPosibleMove
    {
        get
        {
            return posibleMoveIndicator.GetComponent<Renderer>().enabled;
        }
        set
        {
            posibleMoveIndicator.GetComponent<Renderer>().enabled = value;
            //Reset previously tried 
            if (!value)
            {
                // Hiding the indicator clears the tried state, so a later highlight starts yellow
                // again.
                isPreviouslyTriedPosibleMove = false;
            }
        }
    }

    public bool isPreviouslyTriedPosibleMove
    {
        get
        {
            return _isPreviouslyTriedPosibleMove;
        }
        set
        {
            _isPreviouslyTriedPosibleMove = value;
            if (value)
            {
                posibleMoveIndicator.GetComponent<SpriteRenderer>().color = new Color(0.3125f, 0.3125f, 0.3125f); //gray
            }
            else
            {
                posibleMoveIndicator.GetComponent<SpriteRenderer>().color = new Color(0.76171875f, 0.76171875f, 0f); //yellow
            }
        }
    }

    public bool isBlack
    {
        get
        {
            return _isBlack;
        }
        set
        {
            _isBlack = value;
            setColor();
        }
    }

    /// <summary>
    /// Selection outranks hint, and hint outranks the base shade. Each setter recomputes the color,
    /// so clearing isSelected restores the hint or base color.
    /// </summary>
    void setColor()
    {
        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        if (isSelected)
        {
            spriteRenderer.color = CPBDefaults.tileSelected;
        }
        else if (isHint)
        {
            spriteRenderer.color = CPBDefaults.tileHint;
        }
        else
        {
            if (isBlack)
            {
                spriteRenderer.color = CPBDefaults.tileBlack;
            }
            else
            {
                spriteRenderer.color = CPBDefaults.tileWhite;
            }
        }
    }

    public bool isSelected
    {
        get
        {
            return _isSelected;
        }
        set
        {
            _isSelected = value;
            setColor();
        }
    }

    public bool isHint
    {
        get
        {
            return _isHint;
        }
        set
        {
            _isHint = value;
            setColor();
        }
    }

    public string id
    {
        get
        {
            // Column comes first, e.g. col 'e' with row '4' gives "e4".
            return "" + col + row;
        }
        set
        {
            Debug.Log("WARNING: CPBTile can not have the id set directly, use row and col.");
        }
    }

    public char row
    {
        get
        {
            return _row;
        }
        set
        {
            _row = value;
            // The GameObject is renamed to the id on each change, so after only one of row or col
            // is set, the name holds a partial id.
            gameObject.name = id;
        }
    }

    public char col
    {
        get
        {
            return _col;
        }
        set
        {
            _col = value;
            gameObject.name = id;
        }
    }

    void Awake()
    {
        posibleMoveIndicator.GetComponent<Renderer>().enabled = false;
        isSetUpForBlack = false;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void updateRotation()
    {
        if ((Singleton<CPBGameManager>.Instance.board.puzzle.startingMoveIsBlack && !isSetUpForBlack) || (!Singleton<CPBGameManager>.Instance.board.puzzle.startingMoveIsBlack && isSetUpForBlack))
        {
            transform.Rotate(new Vector3(0, 0, 180), Space.Self);
            isSetUpForBlack = !isSetUpForBlack;
        }
    }

    public string neighbor(int rowShift, int colShift)
    {
        char[] cols = CPBDefaults.cols;
        char[] rows = CPBDefaults.rows;

        // Positions come from the CPBDefaults arrays. A character not found in them gives index
        // -1, so even a zero shift returns null.
        int thisRow = Array.IndexOf(rows, row);
        int thisCol = Array.IndexOf(cols, col);

        // Any shift that lands outside either array returns null rather than wrapping to the other
        // side of the board.
        if (thisRow + rowShift < 0 || thisRow + rowShift >= rows.Length)
        {
            return null;
        }

        if (thisCol + colShift < 0 || thisCol + colShift >= cols.Length)
        {
            return null;
        }

        return "" + cols[thisCol + colShift] + rows[thisRow + rowShift];
    }

    void OnMouseDown()
    {
        // Only squares showing the move indicator react to clicks, so stray clicks on other
        // squares do nothing.
        if (posibleMoveIndicator.GetComponent<Renderer>().enabled)
        {
            Singleton<CPBGameManager>.Instance.board.makeMove(id);
        }
    }
}
