using UnityEngine;
using UnityEngine.UI;

public class CPBScoreDisplay : MonoBehaviour
{
    public Text display;
    
    private double _score;
    public double score {
        get {
            return this._score;
        }
        set {
            this._score = value;
        }
    }

    void Awake() {
        Singleton<CPBGameManager>.Instance.scoreDisplay = this;
    }

    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        if(this.display != null) {
            // Shows the manager's current score rounded, padded to three digits; the local score
            // field is not used.
            this.display.text = $"{Singleton<CPBGameManager>.Instance.currentScore:000.}";
        }
    }
}
