using UnityEngine;
using UnityEngine.UI;

public class CPBSumbitScoreButton : MonoBehaviour
{
    public Text text;
    int hasScene = 0;

    void Awake() {
        Singleton<CPBGameManager>.Instance.sumbitScoreBtn = this;
    }

    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }

    /// <summary>
    /// Restores the label and press count for a new game.
    /// </summary>
    public void reset() {
        this.text.text = "Submit Score";
        this.hasScene = 0;
    }

    /// <summary>
    /// Each press calls FinishGame again; from the fourth press on, it also returns to the menu.
    /// </summary>
    public void submitScore()
    {
        if (this.hasScene >= 3)
        {
            Camera.main.GetComponent<CPBCamera>().goToMenu();
        }
        this.text.text = "Submitting";
        Singleton<CPBGameManager>.Instance.FinishGame();
        this.hasScene+=1;
    }
}
