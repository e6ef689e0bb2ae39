/*
 * Acts as a promotion choice button: on click it passes its configured piece code to the board's
 * changePawn and plays a click sound.
 */
using UnityEngine;

public class CPBPawnChangeBtn : MonoBehaviour
{
    public char changeCode;

    public void OnCLick()
    {
        Singleton<CPBGameManager>.Instance.board.changePawn(this.changeCode);
        Singleton<CPBGameManager>.Instance.SFX.playBtnClick();
    }
}
