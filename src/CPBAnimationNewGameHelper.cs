using UnityEngine;

/// <summary>
/// Countdown state: it resets triggers and score UI, plays a beep for each stage, and starts the
/// game when it exits.
/// </summary>
public class CPBAnimationNewGameHelper : StateMachineBehaviour
{
    private int max = 3;
    private int countDownStage;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Reset All Triggers
        string[] triggers = new string[] { "SumbitScore", "WrongMove", "SkipPuzzle", "CorrectMove", "PuzzleSuccess" };
        // Triggers left set from the previous round would otherwise fire transitions as soon as
        // the new game starts.
        foreach (string t in triggers)
        {
            animator.ResetTrigger(t);
        }
        Singleton<CPBGameManager>.Instance.scoreCard.reset();
        Singleton<CPBGameManager>.Instance.sumbitScoreBtn.reset();
        countDownStage = max;
        Singleton<CPBGameManager>.Instance.SFX.playCountDown(countDownStage);
        Singleton<CPBGameManager>.Instance.overlayDisplay.startGameCountDown();

    }
   
   
   // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
   override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
   {

   }

   // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
   override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The game starts only after the countdown state is left, not when the clip reaches the
        // end.
        Singleton<CPBGameManager>.Instance.startGame();
    }

   // OnStateMove is called right after Animator.OnAnimatorMove()
   override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        for (int i = 0; i < max; i++)
        {
            // Stage drops once per third of the clip. With max 3: at 1/3 it goes 3 to 2, at 2/3 to
            // 1, at 1.0 to 0. The stage check keeps each beep to a single play.
            if (stateInfo.normalizedTime >= ((float)i+1)/max && countDownStage == max - i)
            {
                countDownStage -= 1;
                Singleton<CPBGameManager>.Instance.SFX.playCountDown(countDownStage);
                // Returns after one step, so no more than one stage advances per frame.
                return;
            }
        }
       
    }
}
