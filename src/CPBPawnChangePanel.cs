/*
 * Scales the pawn-promotion panel in and out. Setting isVisible records a start scale and a target
 * scale. Update interpolates between them over CPBDefaults.pawnSelectionTransitionAnimationTime
 * and updates isVisible only when the animation ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class CPBPawnChangePanel : MonoBehaviour
{
    double animationStartTime;
    Vector3 startScale;
    Vector3 endScale;

    bool isAnimating;

    bool _isVisible;
    private void Awake() {
        // The panel starts collapsed to zero scale and hidden.
        this.gameObject.transform.localScale = new Vector3(0, 0, 0);
        this._isVisible = false;
        this.isAnimating = false;
    }

    public bool isVisible {
        get {
            return this._isVisible;
        }
        set {
            StackTraceUtility.ExtractStackTrace();
            // A request equal to the current state, or one made while an animation runs, is
            // dropped; isVisible keeps its old value until the scaling finishes.
            if(value != this._isVisible && !this.isAnimating) {
                this.isAnimating = true;
                this.animationStartTime = Time.time;
                if(value){
                    this.startScale = new Vector3(0, 0, 0);
                    this.endScale = new Vector3(0.04f, 0.04f, 1);
                } else {
                    this.startScale = new Vector3(0.04f, 0.04f, 0);
                    this.endScale = new Vector3(0, 0, 0);
                }
            }
        }
    }

    void Update() {
        if(this.isAnimating) {
            double t = Time.time - this.animationStartTime;
            // Vector3.Lerp clamps its fraction at 1, and the end branch then snaps to the exact
            // target scale.
            this.gameObject.transform.localScale = Vector3.Lerp(this.startScale, this.endScale, (float)(t/CPBDefaults.pawnSelectionTransitionAnimationTime));
            
            if(t >= CPBDefaults.pawnSelectionTransitionAnimationTime){
                this.isAnimating = false;
                // Visibility follows the final scale, so a show leaves it true and a hide leaves
                // it false.
                this._isVisible = this.endScale.x > 0;
                this.gameObject.transform.localScale = this.endScale;
            }
        }   
    }
}
