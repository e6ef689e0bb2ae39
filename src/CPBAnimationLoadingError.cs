using UnityEngine;

/// <summary>
/// Loading-error state; it only hides the error panel when the state is left.
/// </summary>
public class CPBAnimationLoadingError : StateMachineBehaviour
{
   // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
   override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

   // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
   override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        GameObject loadingErrorPnl = GameObject.Find("Loading Error Panel");
        if (loadingErrorPnl != null)
        {
            // Uses the obsolete active property to deactivate the panel found by name.
            loadingErrorPnl.active = false;
        }
    }
}
