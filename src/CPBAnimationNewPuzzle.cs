using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// New-puzzle state: spins the board edge-on about Y, swaps to the next puzzle and orientation,
/// then settles at the final Z rotation.
/// </summary>
public class CPBAnimationNewPuzzle : StateMachineBehaviour
{
	private Vector3 startRotation;
	private Vector3 endRotation;
	private bool didFlip;

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Captured before loadNextPuzzle so the spin starts from the previous puzzle's
		// orientation.
		startRotation = Singleton<CPBGameManager>.Instance.board.gameObject.transform.eulerAngles;
		Singleton<CPBGameManager>.Instance.loadNextPuzzle();
		if (Singleton<CPBGameManager>.Instance.board.puzzle.startingMoveIsBlack)
		{
			endRotation = new Vector3(0, 0, 180);
		} else
		{
			endRotation = new Vector3(0, 0, 0);
		}

		didFlip = false;

		Singleton<CPBGameManager>.Instance.SFX.playBoardStart();
	}

	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Forces the exact end angle, because the lerp may stop short when the state exits before
		// normalizedTime reaches 1.
		Singleton<CPBGameManager>.Instance.board.gameObject.transform.eulerAngles = endRotation;
	}

	// OnStateMove is called right after Animator.OnAnimatorMove()
	override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		GameObject board = Singleton<CPBGameManager>.Instance.board.gameObject;
		if (stateInfo.normalizedTime <= .5f)
		{
			// First half: normalizedTime 0 to 0.5 maps to a lerp factor of 0 to 1 toward Y 180,
			// where the board is edge-on and the swap is hidden.
			board.transform.eulerAngles = Vector3.Lerp(startRotation, new Vector3(endRotation.x/2, 180, 0), stateInfo.normalizedTime*2);
		} else {
			// Tiles and border labels re-orient only once, at the midpoint, so text stays upright
			// for the new side.
			if (!didFlip)
			{
				didFlip = true;
				foreach(KeyValuePair<string, CPBTile> kvp in Singleton<CPBGameManager>.Instance.board.tiles)
				{
					kvp.Value.updateRotation();
				}

				foreach(Transform child in Singleton<CPBGameManager>.Instance.board.boarder.transform)
				{
					child.gameObject.GetComponent<CPBBoarder>().updateRotation();
				}
			}
			// Second half: normalizedTime 0.5 to 1 maps to a factor of 0 to 1 toward endRotation.
			board.transform.eulerAngles = Vector3.Lerp(new Vector3(endRotation.x/2, 0, 0), endRotation, (stateInfo.normalizedTime-.5f)*2);
		}

	}
}
