/*
 * Base MonoBehaviour for chess pieces: it stores colour, the tile the piece sits on, its sprite
 * and its selection state, and it supplies the pin filter that move generators apply to their
 * candidates. A subclass's calculatePosibleMoves builds tile IDs and then calls
 * removeInvalidTiles, which asks isPinned whether each move would open a line to the own king.
 * isPinned asks every opposing Queen, Rook and Bishop, through isThisPiecePreventingCheck and the
 * shared pinnedHelper step rule, whether the moving piece is the only thing between them and that
 * king. Most behaviour reads shared state from the CPBGameManager singleton, such as the board and
 * toMoveIcon.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using FullSerializer;

public class CPBPiece : MonoBehaviour {

    public SpriteRenderer sprite;

    // Private variables
    private bool _isBlack;
    /// <summary>
    /// Pawn en passant checks read this flag on the neighbouring enemy pawn.
    /// </summary>
    private bool _didMoveLast;
    private bool _isSelected;
    private CPBTile _tile;
    private bool isAnimatingHint = false;
    private float hintAnimationStartTime;
    /// <summary>
    /// Length in seconds of the whole grow-and-shrink hint pulse that Update plays.
    /// </summary>
    private float hintAnimationTotalTime = 0.5f;
    public bool isAlive = true;

    /// <summary>
    /// This list stays null until resetInvalidMoves runs, so that call must come before
    /// addInvalidMove and triedMoves.
    /// </summary>
    private List<string> invalidTileIDs;

    /// <summary>
    /// When true, removeInvalidTiles applies the pin filter even though the piece is not selected.
    /// </summary>
    public bool AIisLookingAt;

    #region Properties
    public bool isBlack {
        get { return _isBlack; }
        set {
            _isBlack = value;

            // The collider, and with it mouse input, is enabled only for pieces whose colour
            // matches toMoveIcon.isBlack.
            var collider = GetComponent<BoxCollider2D>();
            if(value == Singleton<CPBGameManager>.Instance.toMoveIcon.isBlack) {
                collider.enabled = true;
            } else {
                collider.enabled = false;
            }

            // Update the display icon incase we need a white or black version
            kind = kind;
        }
    }

    public bool didMoveLast {
        get { return _didMoveLast; }
        set {
            _didMoveLast = value;
        }
    }

    public bool isSelected {
        // Selection is stored on the tile, so the piece must have a tile before this is read or
        // written. Selecting also registers the piece as board.selectedPiece, while deselecting
        // leaves that reference as it was.
        get { return tile.isSelected; }
        set {
            tile.isSelected = value;
            if(value) {
                Singleton<CPBGameManager>.Instance.board.selectedPiece = this;
            }
        }
    }

    public string kind {
        // The kind is the sprite asset name with "Sprite" removed, and the setter loads
        // Images/Pieces/White or Black/<kind>, so asset names must match the six kind strings.
        // Unknown values leave the sprite unchanged.
        get { return sprite.sprite.name.Replace("Sprite", ""); }
        set {
            string[] kinds = { "Pawn", "Rook", "Knight", "Bishop", "Queen", "King" };
            if(Array.IndexOf(kinds, value) >= 0) {
                string color = "White";
                if(isBlack) {
                    color = "Black";
                    sprite.sprite = Resources.Load<Sprite>("Images/Pieces/"+color+"/"+value);
                } else {
                    sprite.sprite = Resources.Load<Sprite>("Images/Pieces/"+color+"/"+value);
                }
            }
        }
    }

    public CPBTile tile {
        get { return _tile; }
        set {
            _tile = value;
            // worldPositionStays is false, so the piece keeps its local offset and moves onto the
            // tile's position. The value must be non-null because its transform is used.
            transform.SetParent(tile.transform,false);
        }
    }

    public char row {
        get {
            // '?' marks a piece without a tile. The setters only log a warning because the
            // position always comes from the tile.
            if(tile != null) {
                return tile.row;
            }
            return '?';
        }
        set {
            Debug.Log("WARNING CPBPiece: do not set row directly");
        }
    }

    public char col {
        get {
            if(tile != null) {
                return tile.col;
            }
            return '?';
        }
        set {
            Debug.Log("WARNING CPBPiece: do not set col directly");
        }
    }

    #endregion Properties

    public void DestroyGameObject() {
        // Unity destroys the object at the end of the frame, so isAlive is still cleared on this
        // instance after the call.
        Destroy(this.gameObject);
        isAlive = false;
    }



    // Use this for initialization
    void Start(){
    }

    // Update is called once per frame
    void Update () {
        if(isAnimatingHint) {
            float deltaTime = Time.time - hintAnimationStartTime;
            // The first half scales from 1 to 2 and the second half back to 1. With 0.5 s total,
            // deltaTime 0.125 gives 0.125/0.5*2 = 0.5, a scale of 1.5, and deltaTime 0.375 gives
            // (0.75-0.5)*2 = 0.5, again 1.5.
            if(deltaTime < hintAnimationTotalTime*.50f) {
                gameObject.transform.localScale = Vector3.Lerp(new Vector3(1,1,1),new Vector3(2,2,1),(deltaTime)/hintAnimationTotalTime*2.0f);
            } else if(deltaTime < hintAnimationTotalTime) {
                gameObject.transform.localScale = Vector3.Lerp(new Vector3(2,2,1),new Vector3(1,1,1),(deltaTime/hintAnimationTotalTime-.5f)*2.0f);
            } else {
                // When the time is up, the scale snaps to exactly 1 and the animation stops.
                gameObject.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
                isAnimatingHint = false;
            }
        }

    }

    public void startHintAnimation() {
        // Restarting from the current time means a second call during a pulse begins it again from
        // scale 1.
        hintAnimationStartTime = Time.time;
        isAnimatingHint = true;

    }





    public void OnMouseDown(){
        // Clicks are ignored while the board is moving. Only pieces whose colour matches
        // toMoveIcon toggle selection, and deselecting clears the shown moves.
        if(!Singleton<CPBGameManager>.Instance.board.isMoving) {
            if(isBlack == Singleton<CPBGameManager>.Instance.toMoveIcon.isBlack) {
                isSelected = !isSelected;
                if(!isSelected) {
                    Singleton<CPBGameManager>.Instance.board.ClearPosibleMoves();
                }
            }
        }
    }

    public void onClick(){
        if(!Singleton<CPBGameManager>.Instance.board.isMoving) {
            // Unlike OnMouseDown, this handler acts on pieces whose colour differs from
            // toMoveIcon.isBlack.
            if(isBlack != Singleton<CPBGameManager>.Instance.toMoveIcon.isBlack) {
                isSelected = !isSelected;
                if(!isSelected) {
                    Singleton<CPBGameManager>.Instance.board.ClearPosibleMoves();
                }
            }

        }
    }

    public void resetInvalidMoves(){
        invalidTileIDs = new List<string>();
    }

    // Remove all posibleMoves if King will be in check if move was made
    protected List<string> removeInvalidTiles(List<string> posible) {

        // Tier 1
        // If posible can represent any , then this pawn might end up in check.
        // So either remove this from posible moves,OR
        // Move this piece out the kings way if posible OR
        // Move king out the way if posible.
        if(isSelected == true || AIisLookingAt == true) {
            // Only a selected piece or one with AIisLookingAt set is filtered; for any other piece
            // the list comes back unchanged.
            var white = Singleton<CPBGameManager>.Instance.board.whiteKing;
            var black = Singleton<CPBGameManager>.Instance.board.blackKing;
            if(isBlack == true) {


                //if pinned in any way shown below, this pieces column or row does not have a piece between it and its king
                //do not allow this piece to move unless it is the king

                for(int i = posible.Count-1; i >= 0 ; i--) {
                    // Walking backward keeps RemoveAt from shifting indices not yet visited. A
                    // king's moves are never removed here.
                    if(isPinned(posible[i]) == true) {
                        
                        if(this.kind != "King") {
                            posible.RemoveAt(i);
                        }
                    }
                }
            } else {


                //if pinned in any way shown below, this pieces column or row does not have a piece between it and its king
                //do not allow this piece to move unless it is the king

                for(int i = posible.Count-1; i >= 0 ; i--) {
                    if(isPinned(posible[i]) == true) {

                        if(this.kind != "King") {
                            posible.RemoveAt(i);
                        }
                    }
                }

            }
        }
        // The list passed in is edited in place and returned as the same instance.
        return posible;
    }

    // Made by inherting class
    public virtual bool isThisPiecePreventingCheck(string originTID, string destTID, string kingTID) {
        // Returns false so that a piece which doesn't override it never counts as pinning.
        return false;
    }



    public string[] triedMoves() {
        return invalidTileIDs.ToArray();
    }

    public void addInvalidMove(string tileID) {
        invalidTileIDs.Add(tileID);
    }

    public bool isValidMove(string tileID) {
        // Recomputes the whole move list against the manager's board, so the pin filter applies
        // only if the piece is selected or AIisLookingAt is set.
        var posibleMoves = calculatePosibleMoves(Singleton<CPBGameManager>.Instance.board);
        if(Array.IndexOf(posibleMoves, tileID) != -1) {
            return true;
        } else {
            return false;
        }
    }


    public bool isPinned(string destTID) {
        var myKing = Singleton<CPBGameManager>.Instance.board.whiteKing;
        if(isBlack == true) {
            myKing = Singleton<CPBGameManager>.Instance.board.blackKing;
        }
        // Only opposing Queens, Rooks and Bishops are asked, and a single true answer marks the
        // move as exposing the king. The own king must have a tile, because its ID is passed to
        // each check.
        foreach(var sl in Singleton<CPBGameManager>.Instance.board.pieces) {
            if(sl.isBlack != isBlack) {
                if(sl.kind == "Queen" || sl.kind == "Rook" || sl.kind == "Bishop") {
                    if(sl.isThisPiecePreventingCheck(tile.id, destTID, myKing.tile.id)) {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    // Made by inherting class
    public virtual string[] calculatePosibleMoves(CPBBoard board) {
        // A piece without an override has no moves.
        return new string[] { };
    }

    /// <summary>
    /// Result of one step along an attacker's line toward the king.
    /// </summary>
    protected enum pinnedHelperReturn {
        shouldBreak,
        shouldContinue,
        foundCheck
    }

    protected pinnedHelperReturn pinnedHelper(string checkTID,string originTID, string destTID, string kingTID) {
        // The order matters. Landing on the line blocks it even when the destination is empty, and
        // reaching the king means the line is open. Any occupied tile other than the moving
        // piece's own origin also blocks it.
        if(checkTID == destTID) 
            return pinnedHelperReturn.shouldBreak;
        if(checkTID == kingTID) 
            return pinnedHelperReturn.foundCheck;
        if(checkTID != originTID && 
            Singleton<CPBGameManager>.Instance.board.tiles[checkTID].hasPiece == true) 
            return pinnedHelperReturn.shouldBreak;

        return pinnedHelperReturn.shouldContinue;
    }
}
