/*
 * Draws one border label of the chessboard: the label property swaps in a sprite from Resources by
 * the label's character and reads it back from the sprite name. isBlack colors the label and the
 * separate tile sprite in opposite shades. updateRotation flips the label 180 degrees to match the
 * side that moves first in the current puzzle.
 */
using UnityEngine;

public class CPBBoarder : MonoBehaviour {
    public SpriteRenderer tileSprite;
    bool _isBlack;
    bool isSetUpForBlack;

    public string label
    {
        get
        {
            // The prefix "boardLabels_" is 12 characters, so Substring(12, 1) gives the one
            // character after it, e.g. sprite "boardLabels_a" yields "a".
            return gameObject.GetComponent<SpriteRenderer>().sprite.name.Substring(12, 1);
        }
        set
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/Board/boardLabels_" + value);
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
            SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            // The two renderers always get opposite colors, so a black label sits on a white tile
            // sprite and the reverse.
            if (value)
            {
                spriteRenderer.color = CPBDefaults.tileBlack;
                tileSprite.color = CPBDefaults.tileWhite;
            }
            else
            {
                spriteRenderer.color = CPBDefaults.tileWhite;
                tileSprite.color = CPBDefaults.tileBlack;
            }
        }
    }

    public void updateRotation()
    {
        // The flag records whether the label is currently flipped, so it rotates only when the
        // flag disagrees with the puzzle. Repeated calls for the same puzzle do nothing.
        if ((Singleton<CPBGameManager>.Instance.board.puzzle.startingMoveIsBlack && !isSetUpForBlack) || (!Singleton<CPBGameManager>.Instance.board.puzzle.startingMoveIsBlack && isSetUpForBlack))
        {
            transform.Rotate(new Vector3(0, 0, 180), Space.Self);
            isSetUpForBlack = !isSetUpForBlack;
        }
    }

    // Use this for initialization
    void Start()
    {
        isSetUpForBlack = false;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
