using UnityEngine;

/// <summary>
/// Plays the success sound when the puzzle-solved state is entered.
/// </summary>
public class CPBAnimationPuzzleSuccess : StateMachineBehaviour
{

   // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
   override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Singleton<CPBGameManager>.Instance.SFX.playPuzzleSuccess();
    }

   // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
   override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
