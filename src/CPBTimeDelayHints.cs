/*
 * Shows timed help messages during a game. gameStart records the start time, then Update shows the
 * latest hint whose delay of 5, 15, 25 or 35 seconds has passed, and plays a short scale pulse
 * each time the hint changes. turnOffHints stops this until the next gameStart. Visibility is set
 * through alpha and button interactability rather than by deactivating the object, so Update keeps
 * running while the hint is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class CPBTimeDelayHints : MonoBehaviour
{
    public Text text;

    bool _isVisible;
    bool isActive;
    string[] hints; 
    float[] timeings;
    float gameStartTime;

    bool isAnimating;
    float animationStartTime;
    static float firstHintTime = 5f;
    static float secondHintTime = 15f;
    static float thirdHintTime = 25f;
    static float fourthHintTime = 35f;
    static float animationTime = 0.5f;

    /// <summary>
    /// -1 means no hint has been shown yet; comparing the chosen index against this value starts
    /// the pulse once per new hint.
    /// </summary>
    int currentHintIndex = -1;

    public bool isVisible{
        get{
            return this._isVisible;
        }
        set{
            this._isVisible = value;
            if(value){
                this.gameObject.GetComponent<CanvasRenderer>().SetAlpha(1);
                this.text.gameObject.GetComponent<CanvasRenderer>().SetAlpha(1);
                this.gameObject.GetComponent<Button>().interactable = true;
            } else {
                this.gameObject.GetComponent<CanvasRenderer>().SetAlpha(0);
                this.text.gameObject.GetComponent<CanvasRenderer>().SetAlpha(0);
                this.gameObject.GetComponent<Button>().interactable = false;
            }
        }
    }

    /// <summary>
    /// Must run before any hint can appear: it creates timeings, which Update reads only while
    /// isActive is true.
    /// </summary>
    public void gameStart() {
        this.gameStartTime = Time.time;
        this.isVisible = false;
        // Cleared so the hint texts are rebuilt, at the first hint time, from the puzzle that is
        // current then.
        this.hints = null;
        this.timeings = new float[] {firstHintTime, secondHintTime, thirdHintTime, fourthHintTime};

        this.currentHintIndex = -1;

        this.text.transform.localScale = new Vector3(.2f, .2f, 1);
        this.isAnimating = false;

        this.isActive = true;
    }

    public void turnOffHints() {
        this.isActive = false;
        this.isVisible = false;
    }

    // Start is called before the first frame update
    void Start() {
        Singleton<CPBGameManager>.Instance.timeDelayHints = this;
        this.isVisible = false;
    }

    public string firstHint{
        get {
            string pGoal = "White";
            if(Singleton<CPBGameManager>.Instance.board.puzzle.startingMoveIsBlack){
                pGoal = "Black";
            }
            // plyCount holds a half-move count as text, so 5 plies gives ceil(2.5) = 3 moves;
            // float.Parse throws on text that is not a number.
            int nMoves = Mathf.RoundToInt(Mathf.Ceil(float.Parse(Singleton<CPBGameManager>.Instance.board.puzzle.plyCount)/2));
            return "Tap to select a piece and move it to the square that gives " + pGoal + " checkmate in " + nMoves + ".";
        } set {}
    }

    public string secondHint{
        get {
            return "Not sure about which piece to move? Tap the lightbulb for a hint telling you which piece needs to move next.";
        } set {}
    }

    public string thirdHint{
        get {
            return "If this puzzle has you stumped, tap the arrows to skip to the next one.";
        } set {}
    }

    public string fourthHint{
        get {
            return "Still having trouble? Check out our tutorial next time you start the app!";
        } set {}
    }

    // Update is called once per frame
    void Update() {
        if(this.isActive) {
            float t = Time.time - this.gameStartTime;

            // Scans from the latest delay downward so the newest passed hint wins. At t=20,
            // indexes 3 and 2 fail and index 1 (15 s) matches, so the second hint shows.
            for(int i = this.timeings.Length-1; i >= 0; i--){
                if(t > this.timeings[i]){
                    // Built lazily on the first due hint, because firstHint reads the board's
                    // current puzzle.
                    if(this.hints == null) {
                        this.hints = new string[]{firstHint, secondHint, thirdHint, fourthHint};
                    }
                    this.isVisible = true;
                    this.text.text = this.hints[i];
                    if(this.currentHintIndex != i) {
                        this.currentHintIndex = i;
                        this.animationStartTime = Time.time;
                        this.isAnimating = true;
                    }
                    break;
                }
            }

            if(this.isAnimating) {
                float p = Time.time - this.animationStartTime; 
                if(p < animationTime){
                    // The pulse grows the scale from 0.2 to 0.3 over the first half of 0.5 s and
                    // shrinks it back over the second half; p=0.125 and p=0.375 both give 0.25.
                    if(p/animationTime < 0.5){
                        this.text.transform.localScale = Vector3.Lerp(new Vector3(.2f, .2f, 1), new Vector3(.3f, .3f, 1), (p/animationTime)*2);
                    } else {
                        this.text.transform.localScale = Vector3.Lerp(new Vector3(.3f, .3f, 1), new Vector3(.2f, .2f, 1), ((p/animationTime)-0.5f)*2);
                    }
                } else {
                    this.text.transform.localScale = new Vector3(.2f, .2f, 1);
                    this.isAnimating = false;
                }

                
            }
        } else {
            // While inactive, the hint is forced hidden on every frame.
            this.isVisible = false;
        }
    }
}
