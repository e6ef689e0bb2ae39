using UnityEngine;

public class CPBRetryLoadButton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }

    /// <summary>
    /// Passing null to newGameByID loads the last requested set again; used when the puzzle fetch
    /// failed.
    /// </summary>
    public void retryLoadPuzzles() {
        Singleton<CPBGameManager>.Instance.newGameByID(null);
    }
}
