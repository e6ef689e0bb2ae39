using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// End-of-game state: stops play, pans the camera to the score screen and keeps the final score
/// text refreshed.
/// </summary>
public class CPBAnimationGameEnd : StateMachineBehaviour
{
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Cleared first so no input or timing logic treats the game as live while the camera moves
        // away.
        Singleton<CPBGameManager>.Instance.gameRunning = false;

        // Start Zoom Back Out
        Camera.main.GetComponent<CPBCamera>().goToScoreScreen();

        // PLay End Game SFX
        Singleton<CPBGameManager>.Instance.SFX.playGameComplete();
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    // OnStateMove is called right after Animator.OnAnimatorMove()
    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var obj = GameObject.Find("FinalScore");
        if (obj != null)
        {
            var ui = obj.GetComponent<Text>();
            // The format pads the integer part to three digits with no decimals, so a score of 7.6
            // shows as "008".
            ui.text = String.Format("{0:000.}", Singleton<CPBGameManager>.Instance.currentScore);
        }

        // FinishGame runs on every OnStateMove call once the clip is at least 99% done, so it may
        // fire more than once while the state lingers; it is held back while the SumbitScore flag
        // is set.
        if (stateInfo.normalizedTime >= 0.99 && !animator.GetBool("SumbitScore"))
        {
            // Announce Game is Over
            Singleton<CPBGameManager>.Instance.FinishGame();
        }
    }
}
