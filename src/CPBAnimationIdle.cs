using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Idle state, the waiting-for-player window; the skip and tip buttons are usable only while this
/// state is active.
/// </summary>
public class CPBAnimationIdle : StateMachineBehaviour
{
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Allow Skip Puzzle / Tip On Puzzle Buttons To Be Used
        GameObject skipPuzzleBtn = GameObject.Find("Skip Puzzle Button");
        // Buttons are looked up by name each time, so renaming them in the scene silently disables
        // this toggle.
        if (skipPuzzleBtn != null)
        {
            skipPuzzleBtn.GetComponent<Button>().interactable = true;
        }
        
        GameObject tipOnPuzzleBtn = GameObject.Find("Tip On Puzzle");
        if (tipOnPuzzleBtn != null)
        {
            tipOnPuzzleBtn.GetComponent<Button>().interactable = true;
        }

        // Rotate The Board Appropraitely
        Vector3 endRotation;
        // A 180 degree turn about Z puts black's side at the bottom when black moves first; this
        // snaps to the final angle in case the flip animation did not finish.
        if (Singleton<CPBGameManager>.Instance.board.puzzle.startingMoveIsBlack)
        {
            endRotation = new Vector3(0, 0, 180);
        } else
        {
            endRotation = new Vector3(0, 0, 0);
        }

        Singleton<CPBGameManager>.Instance.board.gameObject.transform.eulerAngles = endRotation;
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Disable Skip Puzzle / Tip On Puzzle Buttons
        GameObject skipPuzzleBtn = GameObject.Find("Skip Puzzle Button");
        // Disabled again on exit so skip or tip cannot be pressed during move, success or
        // transition animations.
        if (skipPuzzleBtn != null)
        {
            skipPuzzleBtn.GetComponent<Button>().interactable = false;
        }

        GameObject tipOnPuzzleBtn = GameObject.Find("Tip On Puzzle");
        if (tipOnPuzzleBtn != null)
        {
            tipOnPuzzleBtn.GetComponent<Button>().interactable = false;
        }
    }

    // OnStateMove is called right after Animator.OnAnimatorMove()
    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
