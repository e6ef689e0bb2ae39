using UnityEngine;
using UnityEngine.UI;

public class CPBNewPuzzleLog : MonoBehaviour
{
    
    public Text msgText;

    /// <summary>
    /// moves is shown as given; callers pass the number of full moves.
    /// </summary>
    public void setPuzzleInfo(int puzzleNumber, int total, bool isBlack, int moves) {
        string colorTimeMsg = "White";
        if(isBlack) { colorTimeMsg = "Black";}
        this.msgText.text = "Puzzle " + puzzleNumber + "/" + total + " - " + colorTimeMsg + " checkmates in " + moves; 
    }

    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }
}
