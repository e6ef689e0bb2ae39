/*
 * Log row for a finished or skipped puzzle, which CPBMoveLog also uses for runs of wrong moves.
 * Each setter rewrites the message or the score text. Three properties write msgText, so whichever
 * is set last decides the message.
 */
using UnityEngine;
using UnityEngine.UI;

public class CPBPuzzleFinished : MonoBehaviour
{
    public Text msgText;

    public Text scoreDeltaText;

    private bool _didComplete;

    private double _scoreDelta;

    private bool _isWrongMove;

    private int _wrongMoveCount;

    public bool didComplete {
        get {
            return this._didComplete;
        }
        set {
            this.msgText.text = value ? "Puzzle Finished" : "Puzzle Skipped (T-10s)";
            this._didComplete = value;
        }
    }

    public double scoreDelta {
        get {
            return this._scoreDelta;
        }
        set {
            // Rounds to whole numbers and adds a plus sign to positive values: -20.4 shows "-20"
            // and zero shows nothing.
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

    public bool isWrongMove {
        get {
            return this._isWrongMove;
        }
        set {
            this.msgText.text = value ? "Wrong Move" : "";
            this._isWrongMove = value;
        }
    }

    public int wrongMoveCount {
        get {
            return this._wrongMoveCount;
        }
        set {
            // A count of 1 leaves the "Wrong Move" text set by isWrongMove; from 2 upward it
            // becomes, for example, "Wrong Move (x3)".
            if(value > 1){
                this.msgText.text = "Wrong Move (x" + value + ")";
            }
            this._wrongMoveCount = value;
        }
    }

    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }
}
