/*
 * Drives the hint button. The game manager sets hasShownHint and hintsLeft, and each setter
 * refreshes the count text and the button state. A press plays the hint sound and asks the manager
 * to show a hint.
 */
using UnityEngine;
using UnityEngine.UI;

public class CPBHintButton : MonoBehaviour
{
    public Text countDisplay;

    private bool _hasShownHint;
    public bool hasShownHint {
        get {
            return this._hasShownHint;
        }
        set {
            this._hasShownHint = value;
            this.updateInteractivablity();
        }
    }

    private int _hintsLeft;
    public int hintsLeft {
        get {
            return this._hintsLeft;
        }
        set {
            this._hintsLeft = value;
            this.updateInteractivablity();
        }
    }

    public void updateInteractivablity() {
        this.countDisplay.text = this.hintsLeft.ToString();
        // The button is pressable only while hasShownHint is false and hintsLeft is above zero, so
        // a zero or negative count disables it.
        this.GetComponent<Button>().interactable = !this.hasShownHint && this.hintsLeft > 0;
    }

    public void giveHint() {
        Singleton<CPBGameManager>.Instance.SFX.playHint();
        Singleton<CPBGameManager>.Instance.showHint();
    }

    void Awake() {
        Singleton<CPBGameManager>.Instance.hintButton = this;
    }

    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
    }
}
