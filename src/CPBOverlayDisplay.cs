/*
 * Controls a full-screen overlay panel and a 3-2-1-0 start countdown. Each frame, once the panel's
 * current clip has finished, it shows a loading text while CPBNetwork reports a network call. It
 * also moves the panel between its hidden and visible states through triggers, and steps the
 * countdown. The panel stays up while either a network call or the countdown is active. The game
 * manager receives this instance on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class CPBOverlayDisplay : MonoBehaviour
{
    public Text loadingText;

    public Animator PanelAnimator;

    public Text gameStartCountDownText;

    public Animator CountDownAnimator;

    private double startGameCountDownTime;

    bool isCountingDown = false;
    int currentCountDownValue = 0;

    /// <summary>
    /// Shows 3 at once; Update steps the count down only after the panel has reached its visible
    /// state.
    /// </summary>
    public void startGameCountDown() {
        this.startGameCountDownTime = Time.time;
        this.isCountingDown = true;
        this.currentCountDownValue = 3;
        this.gameStartCountDownText.text = this.currentCountDownValue.ToString();
        this.CountDownAnimator.SetTrigger("StartCountDown");
        this.gameStartCountDownText.enabled = true;
    }

    private bool countDownAnimatorIsPlaying() {
        // True while the clip has not reached its end (normalized time 1).
        return 1 > CountDownAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
    }

    private bool pannelAnimatorIsPlaying() {
        return 1 > PanelAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
    }

    void Awake() {
        Singleton<CPBGameManager>.Instance.overlayDisplay = this;
    }

    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        // Nothing is changed while the panel clip is still playing, so no trigger is set in the
        // middle of a show or hide transition.
        if(!this.pannelAnimatorIsPlaying()) {
            this.loadingText.enabled = Singleton<CPBNetwork>.Instance.isMakingNetworkCall;
            
            if(Singleton<CPBNetwork>.Instance.isMakingNetworkCall) {
                string d = ".";
                // Adds 0 to 2 extra dots from the rounded time, so the text cycles through
                // ".Loading.", "..Loading.." and "...Loading..." about once a second.
                for(int i = 0; i < Mathf.RoundToInt(Time.time)%3; i++) {
                    d += ".";
                }
                this.loadingText.text = d + "Loading" + d;
            }

            // updates animator
            if(PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName("OverlayHidden")){
                if(Singleton<CPBNetwork>.Instance.isMakingNetworkCall || this.isCountingDown){
                    // A pending network call or a running countdown brings the hidden panel up.
                    PanelAnimator.SetTrigger("Show");
                }
            } else if(PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName("OverlayVisible")){
                if(!Singleton<CPBNetwork>.Instance.isMakingNetworkCall && !this.isCountingDown){
                    // The visible panel is hidden only after both the network call and the
                    // countdown have ended.
                    PanelAnimator.SetTrigger("Hide");
                }
            }
            

            if(this.isCountingDown){
                if(PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName("OverlayVisible")) {
                    // The count drops by one each time the count clip reaches its end, so the pace
                    // comes from the clip length. After 3 it shows 2, 1 and 0; reaching -1 ends
                    // the countdown and hides the text.
                    if(!this.countDownAnimatorIsPlaying()){
                        this.currentCountDownValue -= 1;
                        this.gameStartCountDownText.text = this.currentCountDownValue.ToString(); 
                        if(this.currentCountDownValue >= 0){
                            this.CountDownAnimator.SetTrigger("StepCountDown");
                        } else {
                            this.isCountingDown = false;
                            this.CountDownAnimator.SetTrigger("FinishCountDown");
                            this.gameStartCountDownText.enabled = false;
                        }
                    }
                }
            }
        }
    }
}
