/*
 * Flashes a stipulation message over a panel whose black tint steps through a fixed alpha sequence
 * over three seconds. Assigning stipulation sets the text and restarts the animation. isAnimating
 * also switches the whole object on or off. The game manager receives this instance in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CPBStipulation : MonoBehaviour
{
    public Text text;
    public Image panel;

    bool _isAnimating;
    float animationStartTime;

    public string stipulation {
        get {
            return this.text.text;
        }
        set {
            this.text.text = value;
            startAnimation();
        }
    }
    public bool isAnimating {
        get {
            return this._isAnimating;
        }
        set {
            this._isAnimating = value;
            // Deactivating the object also stops Update, so the animation only advances while the
            // object is active.
            this.gameObject.SetActive(value);
        }
    }

    static Color[] colors = new Color[] {new Color32(0, 0, 0, 0), new Color32(0, 0, 0, 150), new Color32(0, 0, 0, 250), new Color32(0, 0, 0, 175), new Color32(0, 0, 0, 250), new Color32(0, 0, 0, 100)};
    static float totalAnimationTime = 3;

    private void startAnimation() {
        this.animationStartTime = Time.time;
        this.panel.color = colors[0];
        this.isAnimating = true;
    }

    public void stopAnimating(){
        this.isAnimating = false;
    }

    // Start is called before the first frame update
    void Start() {
        this.isAnimating = false;
        Singleton<CPBGameManager>.Instance.stipulation = this;
    }

    // Update is called once per frame
    void Update() {
        if(this.isAnimating) {
            float t = Time.time - this.animationStartTime;
            if(t < totalAnimationTime){
                float p = t/totalAnimationTime;
                // With six colors over 3 s, each slot lasts 0.5 s, and the loop blends colors[i]
                // into colors[i+1] for the first slot whose end fraction exceeds p. For example,
                // t=1.2 gives p=0.4 and i=2, t is reduced to 0.2, and the color is 40% of the way
                // from colors[2] to colors[3]. From 2.5 s to 3 s no slot matches, and the color
                // stays as last set.
                float timePer = CPBStipulation.totalAnimationTime/colors.Length;

                for(int i = 0; i < colors.Length-1; i++){
                    if(p < (i+1f)/colors.Length) {
                        while(t > timePer){
                            t -= timePer;
                        }
                        this.panel.color = Color.Lerp(colors[i], colors[i+1], t/timePer);
                        return;
                    }
                }
       
            } else {
                this.isAnimating = false;
            }
        }
        
    }
}
