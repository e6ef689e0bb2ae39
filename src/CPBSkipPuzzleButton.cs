using UnityEngine;
using UnityEngine.UI;

public class CPBSkipPuzzleButton : MonoBehaviour
{
    public void skipPuzzle() {
        Singleton<CPBGameManager>.Instance.skipPuzzle();
        Singleton<CPBGameManager>.Instance.SFX.playPuzzleSkip();
    }

    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        // Checked every frame: skipping costs time, so it is only allowed while more than that
        // penalty remains on the clock.
        this.GetComponent<Button>().interactable = Singleton<CPBGameManager>.Instance.clockDisplay.timeLeft > CPBDefaults.timeLossForPuzzleSkip;
    }
}
