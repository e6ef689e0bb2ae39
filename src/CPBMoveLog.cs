/*
 * Builds the scrolling move history. Each public call instantiates a UI prefab under the scroll
 * content and then scrolls to the newest row. The game manager, which gets this instance on Awake,
 * reports moves, wrong moves, finished puzzles and new puzzles. wrongMoveItem folds consecutive
 * wrong moves into one row until a valid move or a finished puzzle ends the run. The moves list
 * supplies the running number shown on each move row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CPBMoveLog : MonoBehaviour
{
    public GameObject moveEntryUI;

    public GameObject puzzleFinishedUI;
    public GameObject newPuzzleUI;

    public GameObject scrollViewContent;
    public ScrollRect scrollRect;
    
    public List<CPBMoveRecord> moves;

    /// <summary>
    /// Row that absorbs repeated wrong moves; null means the next wrong move starts a new row.
    /// </summary>
    CPBPuzzleFinished wrongMoveItem;

    void Awake() {
        this.moves = new List<CPBMoveRecord>();
        Singleton<CPBGameManager>.Instance.moveLog = this;
    }

    // Start is called before the first frame update
    void Start() {
        this.wrongMoveItem = null;
    }

    // Update is called once per frame
    void Update() {
        
    }

    public void reset() {
        // Unity's Destroy is deferred to the end of the frame, so the children are still present
        // while this loop walks them.
        foreach (Transform child in this.scrollViewContent.transform) {
            Destroy(child.gameObject);}
        this.wrongMoveItem = null;
        this.moves = new List<CPBMoveRecord>();
    }

    public void AddWrongMove(double scoreDelta) {
        // Clearing moves restarts move numbering, so the next valid move after a wrong move is
        // shown as 1.
        this.moves = new List<CPBMoveRecord>();

        // If first wrong move in a puzzle, then create new item in the list
        if(this.wrongMoveItem == null) {
            GameObject e = GameObject.Instantiate(this.puzzleFinishedUI, new Vector3(0, 0, 0), Quaternion.identity);
            this.wrongMoveItem = e.GetComponent<CPBPuzzleFinished>();
            e.transform.SetParent(this.scrollViewContent.transform, false);
            this.wrongMoveItem.isWrongMove = true;
            this.wrongMoveItem.scoreDelta = scoreDelta;
            this.wrongMoveItem.wrongMoveCount = 1;
        } else {
            // If already has a wrong move item, update wrong count instead of making new list item
            this.wrongMoveItem.wrongMoveCount += 1;
            this.wrongMoveItem.scoreDelta += scoreDelta;
        }
        this.ScrollToBottom();
    }

    public void AddMove(char pieceCode, string fromTileID, string tooTileID, double scoreIncrease, bool isBlack) {
        GameObject e = GameObject.Instantiate(this.moveEntryUI, new Vector3(0, 0, 0), Quaternion.identity);
        CPBMoveRecord moveEntryRecord = e.GetComponent<CPBMoveRecord>();
        moveEntryRecord.isBlack = isBlack;
        // The number is one more than the records kept since the last reset, wrong move or
        // finished puzzle.
        moveEntryRecord.moveCount = this.moves.Count+1;
        moveEntryRecord.pieceCode = pieceCode;
        moveEntryRecord.fromID = fromTileID;
        moveEntryRecord.tooID = tooTileID;
        moveEntryRecord.scoreDelta = scoreIncrease;
        this.moves.Add(moveEntryRecord);
        e.transform.SetParent(this.scrollViewContent.transform, false);
        // A valid move ends the wrong-move run, so a later wrong move gets a row of its own.
        this.wrongMoveItem = null;
        this.ScrollToBottom();
    }

    /// <summary>
    /// Forces the canvas and the content's layout to recalculate first, so the new row's height is
    /// counted; a normalized position of 0 then puts the view at the bottom. The content must carry
    /// a VerticalLayoutGroup and a ContentSizeFitter.
    /// </summary>
    void ScrollToBottom() {
        Canvas.ForceUpdateCanvases();
        this.scrollRect.content.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputVertical();
        this.scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        this.scrollRect.verticalNormalizedPosition = 0f;
    }

    public void puzzleFinished(bool didComplete, double scoreIncrease) {
        // Resetting here makes the next puzzle's moves start again at 1.
        this.moves = new List<CPBMoveRecord>();

        GameObject e = GameObject.Instantiate(this.puzzleFinishedUI, new Vector3(0, 0, 0), Quaternion.identity);

        CPBPuzzleFinished PuzzleFinished = e.GetComponent<CPBPuzzleFinished>();
        PuzzleFinished.didComplete = didComplete;
        PuzzleFinished.scoreDelta = scoreIncrease;
        e.transform.SetParent(this.scrollViewContent.transform, false);
        this.wrongMoveItem = null;
        this.ScrollToBottom();
    }

    public void newPuzzle(int puzzleNumber, int total, bool isBlack, int moves) {
        GameObject e = GameObject.Instantiate(this.newPuzzleUI, new Vector3(0, 0, 0), Quaternion.identity);

        CPBNewPuzzleLog NewPuzzleLog = e.GetComponent<CPBNewPuzzleLog>();
        NewPuzzleLog.setPuzzleInfo(puzzleNumber, total, isBlack, moves);
        e.transform.SetParent(this.scrollViewContent.transform, false);
        this.ScrollToBottom();
    }
}
