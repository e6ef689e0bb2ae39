using UnityEngine;

public class CPBComboManager : MonoBehaviour
{
    public Animator animator;

    private int correct_count = 0;

    private void Awake() {
        Singleton<CPBGameManager>.Instance.comboManager = this;
    }

    // Update is called once per frame
    void Update() {
        
    }

    /// <summary>
    /// Tiers by streak: 0-1 gives x1, 2-4 x2, 5-7 x3, 8 or more x4. The setter and the backing
    /// field are ignored.
    /// </summary>
    private int _multiplier;
    public int multiplier {
        get {
            if(this.correct_count >= 8){
                return 4;
            } else if(this.correct_count >= 5){
                return 3;
            } else if(this.correct_count >= 2){
                return 2;
            }
            return 1;
        }
        set {
        }
    }

    public void correctMove() {
        this.correct_count += 1;
        this.animator.SetTrigger("CorrectMove");
        Debug.Log("Combo Bonus = " + this.multiplier);
    }

    /// <summary>
    /// A miss drops the streak to the bottom of the tier below, e.g. 9 becomes 5 (x3) and 4 becomes
    /// 0 (x1), so one miss costs one tier.
    /// </summary>
    public void wrongMove() {
        if(this.correct_count >= 8){
            this.correct_count = 5;
        } else if(this.correct_count >= 5){
            this.correct_count = 2;
        } else if(this.correct_count >= 1){
            this.correct_count = 0;
        } else {
            // Only reached when the count is already 0, so it stays 0.
            this.correct_count = Mathf.Max(0, this.correct_count-1);
        }
        this.animator.SetTrigger("WrongMove");
        Debug.Log("Combo Bonus = " + this.multiplier);
    }

    public void reset() {
        this.correct_count = 0;
        this._multiplier = 1;
        this.animator.SetTrigger("Reset");
        Debug.Log("Combo Bonus = " + this.multiplier);
    }
}
