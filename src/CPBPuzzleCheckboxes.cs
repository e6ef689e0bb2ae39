/*
 * Lays out one checkbox image per puzzle in a match across this RectTransform on Awake. Results
 * are recorded in order: puzzleFinished marks the box at the current index as solved or skipped
 * and advances, and reset empties every box and returns to the first. The game manager receives
 * this instance on Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CPBPuzzleCheckboxes : MonoBehaviour
{
    public GameObject checkBoxPrefab;

    private List<GameObject> checkBoxes;

    private int _currentPuzzle;

    public int totalPuzzles {
        get {
            return this.checkBoxes.Count;
        }
    }

    public int currentPuzzle {
        get {
            return this._currentPuzzle;
        }
    }

    public void reset()
    {
        foreach(GameObject box in this.checkBoxes)
        {
             box.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/UserInterface/EmptyCheckBox");
        }
        this._currentPuzzle = 0;
    }

    /// <summary>
    /// Indexes checkBoxes by the current puzzle, so calling this more times than there are boxes
    /// before a reset throws ArgumentOutOfRangeException.
    /// </summary>
    public void puzzleFinished(bool didSkip)
    {
        if(didSkip){
            this.checkBoxes[this._currentPuzzle].GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/UserInterface/puzzleSkippedHex");
        } else {
            this.checkBoxes[this._currentPuzzle].GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/UserInterface/puzzleSolvedHex");
        }
        this._currentPuzzle += 1;
    }

    void Awake() {
        Singleton<CPBGameManager>.Instance.checkBoxes = this;

        RectTransform rt = this.gameObject.GetComponent<RectTransform>();

        this.checkBoxes = new List<GameObject>();

        // N boxes of height H should fill width W. For example, N=5, H=40 and W=180 give padding
        // (200-180)/4 = 5, box size 30, and a row of 5*30 + 6*5 = 180, so xOffset is 0.
        float padding = ((CPBDefaults.numberOfPuzzlesPerMatch*rt.rect.height)-rt.rect.width) / (CPBDefaults.numberOfPuzzlesPerMatch-1);
        padding = Mathf.Max(2, padding);

        // The padding is taken off both the top and the bottom of each box.
        float boxSize = rt.rect.height - (padding*2);

        // Centres the row by halving the width left over after N boxes and N+1 gaps. It goes
        // negative when the 2-unit minimum padding makes the row wider than the rect.
        float xOffset = (rt.rect.width - (boxSize*CPBDefaults.numberOfPuzzlesPerMatch +(padding*(CPBDefaults.numberOfPuzzlesPerMatch + 1))))/2;
       
        for (int i = 0; i < CPBDefaults.numberOfPuzzlesPerMatch; i++)
        {
            GameObject t = GameObject.Instantiate(this.checkBoxPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            t.transform.SetParent(this.gameObject.transform, false);
            // Each new box is moved to the front of the sibling order, but the list keeps creation
            // order, so index 0 is still the leftmost box.
            t.transform.SetSiblingIndex(0);

            RectTransform c = t.GetComponent<RectTransform>();
            c.sizeDelta = new Vector2(boxSize, boxSize);
            // Places the box centre; in the example above, box 0 sits at x=20 and box 4 at x=160.
            c.anchoredPosition = new Vector2(xOffset+((i+1)*(padding+boxSize))-(boxSize/2), 0);
            this.checkBoxes.Add(t);
        }
    }

    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }
}
