/*
 * Represents one row of the move log. Each setter writes its value both to a linked UI text or
 * image and to the backing field, so the row updates as CPBMoveLog assigns its properties.
 */
using UnityEngine;
using UnityEngine.UI;

public class CPBMoveRecord : MonoBehaviour
{
    public Text moveCountText;

    public Image pieceSymbol;

    public Text fromIDText;

    public Text toIDText;

    public Text actionText;

    public Text scoreDeltaText;

    /// <summary>
    /// Must be set before pieceCode, because the piece sprite is chosen from this flag only when
    /// pieceCode is assigned; CPBMoveLog sets it first.
    /// </summary>
    public bool isBlack;

    private int _moveCount;
    private char _pieceCode;
    private string _fromID;
    private string _tooID;
    private double _scoreDelta;

    public int moveCount {
        get {
            return this._moveCount;
        }
        set {
            // Shows the number with a trailing period, so 3 becomes "3.".
            this.moveCountText.text = $"{value}.";
            this._moveCount = value;
        }
    }
    public char pieceCode {
        get {
            return this._pieceCode;
        }
        set {
            this._pieceCode = value;
            this.updateImage();
        }
    }
    /// <summary>
    /// Loads the sprite from Resources under the Black or White folder, using the file name that
    /// CPBDefaults.syntaxChange gives for the piece code.
    /// </summary>
    void updateImage () {
        if(isBlack){
            this.pieceSymbol.sprite = Resources.Load<Sprite>("Images/Pieces/Black/" + CPBDefaults.syntaxChange[this.pieceCode]);
        } else {
            this.pieceSymbol.sprite = Resources.Load<Sprite>("Images/Pieces/White/" + CPBDefaults.syntaxChange[this.pieceCode]);
        }
    }

    public string fromID {
        get {
            return this._fromID;
        }
        set {
           
            this.fromIDText.text = value;
            this._fromID = value;
        }
    }
    public string tooID {
        get {
            return this._tooID;
        }
        set {
           
            this.toIDText.text = value;
            this._tooID = value;
        }
    }

    public double scoreDelta {
        get {
            return this._scoreDelta;
        }
        set {
            // Values are rounded to whole numbers, and positive ones get a plus sign: 12.6 shows
            // "+13", -4.2 shows "-4", 0.3 shows "+0", and exactly zero shows nothing.
            if(value > 0)
            {
                this.scoreDeltaText.text = $"+{value:0}";
            } else if(value < 0)
            {
                this.scoreDeltaText.text = $"{value:0}";
            } else {
                this.scoreDeltaText.text = "";
            }
           
            this._scoreDelta = value;
        }
    }

    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }
}
