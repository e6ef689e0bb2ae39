using UnityEngine;
using UnityEngine.UI;

public class CPBToMoveIcon : MonoBehaviour
{
    public Image sprite;
    
    bool _isBlack;
    public bool isBlack {
        get {
            return this._isBlack;
        }
        // Shows the king of the side to move.
        set {
            this._isBlack = value;
            if(this.isBlack) {
                sprite.sprite = Resources.Load<Sprite>("Images/Pieces/Black/King");
            } else {
                sprite.sprite = Resources.Load<Sprite>("Images/Pieces/White/King");
            }
        }
    }

    /// <summary>
    /// Registers in Awake so the manager can set the side before Start.
    /// </summary>
    void Awake() {
        Singleton<CPBGameManager>.Instance.toMoveIcon = this;
    }

    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }
}
