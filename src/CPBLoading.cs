using UnityEngine;
using UnityEngine.UI;

public class CPBLoading : MonoBehaviour
{
    public Text txt;

    public double lastUpdate;

    public int dots;
    // Start is called before the first frame update
    void Start() {
        this.lastUpdate = Time.time;
    }

    // Update is called once per frame
    void Update() {
        // Every half second adds a dot on each side, cycling 0 to 5 dots.
        if(Time.time - lastUpdate > .5) {
            this.lastUpdate = Time.time;

            this.dots = (this.dots + 1) % 6;

            string d = new string('.', this.dots);
            this.txt.text = d + "Loading" + d;
        }
        
    }
}
