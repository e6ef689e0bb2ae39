/*
 * Shows the remaining match time as minutes and seconds in a UI text. On Awake it hands itself to
 * the game manager, which then sets timeLeft.
 */
using UnityEngine;
using UnityEngine.UI;

public class CPBClockDisplay : MonoBehaviour
{
    public Text display;

    private double _timeLeft;
    public double timeLeft {
        get {
            return this._timeLeft;
        }
        set {
            this._timeLeft = System.Math.Max(0, value);
            int min = 0;
            double sec = value;
            // Splits off whole minutes by repeated subtraction: 125.5 gives min 2 and sec 5.5,
            // shown as "2:05.50". A negative value skips the loop and shows "0:00.00".
            while(sec >= 60) {
                min += 1;
                sec -= 60;
            }

            sec = System.Math.Max(0, sec);
            string sec_str = string.Format("{0:00.00}", sec);
            string timerText = min.ToString() + ":" + sec_str;
            this.display.text = timerText;
        }
    }

    void Awake() {
        Singleton<CPBGameManager>.Instance.clockDisplay = this;
    }

    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }
}
