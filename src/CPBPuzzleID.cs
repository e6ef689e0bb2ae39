using UnityEngine;
using UnityEngine.UI;

public class CPBPuzzleID : MonoBehaviour
{
    public Text display;
    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        // The text only changes once a puzzle exists; before that it keeps its existing text.
        if(Singleton<CPBGameManager>.Instance.board.puzzle != null) {
            this.display.text = "PID: " + Singleton<CPBGameManager>.Instance.board.puzzle.id;
        }
    }
}
