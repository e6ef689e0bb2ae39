/*
 * Shrinks a fill bar from full to empty after each reset, for as long as the game manager reports
 * the game running. reset only records the start time.
 */
using UnityEngine;

public class CPBMoveSpeedBonusIndicator : MonoBehaviour
{
    public RectTransform fillBar;

    private float resetTime;

    private void Awake() {
        Singleton<CPBGameManager>.Instance.speedBonusIndicator = this;
    }

    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        if(Singleton<CPBGameManager>.Instance.gameRunning){
            float t = Time.time - this.resetTime;
            // The width is a percentage. With max time M and tick rate k, w = 100*(M - k*t)/M,
            // clamped at 0, so it falls from 100 at t=0 to 0 at t=M/k.
            float w = 100 * Mathf.Max(0, CPBDefaults.validMoveMaxTime - CPBDefaults.validMoveTimeTic*t) / CPBDefaults.validMoveMaxTime;
            this.fillBar.sizeDelta = new Vector2(w,18.57143f);
        }
    }

    public void reset() {
        this.resetTime = Time.time;
    }
}
