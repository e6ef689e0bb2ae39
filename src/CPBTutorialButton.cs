using UnityEngine;
using UnityEngine.UI;

public class CPBTutorialButton : MonoBehaviour
{
    public int page = 0;


    public Image sprite;
    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }

    public void NextPage()
    {
        Singleton<CPBGameManager>.Instance.SFX.playBtnClick();
        // Six pages, 0 to 5; stepping past the last wraps to page 0, which loads page 0 and leaves
        // for the menu.
        this.page = (this.page+1)%6;
        this.sprite.sprite = Resources.Load<Sprite>("Tutorial/TutorialPage"+ this.page);

        if(this.page == 0)
        {
            Camera.main.GetComponent<CPBCamera>().goToMenu();
        }
    }
}
