/*
 * Slides the camera between fixed menu, game, tutorial and score positions and keeps its
 * orthographic size fitted to the screen. Each goTo method records the start point, start time and
 * destination, and Update then interpolates at constant speed until arrival. The versionBug label
 * is placed at once, offset (-3.5, -7.75) from each destination.
 */
using UnityEngine;

public class CPBCamera : MonoBehaviour {

	public double speed = (5000);

	private bool isMoveing;
	private double startMoveTime;
    public UnityEngine.UI.Text versionBug;

    private bool _gameInProgress;
    public bool gameInProgress {
        get {
            return _gameInProgress;
        }
        set {
            if (_gameInProgress != value)
            {
                _gameInProgress = value;
            }
        }
    }

	private Vector3 destPos;
	private Vector3 origPos;
	 
	private void startMove () {
		isMoveing = true;
		startMoveTime = Time.time;
		origPos = gameObject.transform.position;
	}
	
	public void goToGame () {
		startMove();
		destPos = new Vector3(0, 0, -10);
        versionBug.GetComponent<RectTransform>().anchoredPosition = new Vector2(-3.5f, -7.75f);
	}
	
	public void goToTutorial () {
		startMove();
		destPos = new Vector3(-36, -64, -10);
        versionBug.GetComponent<RectTransform>().anchoredPosition = new Vector2(-39.5f, -71.75f);

        Singleton<CPBAnalytics>.Instance.usdedTutorial();
	}
	
	public void goToMenu () {
		startMove();
		destPos = new Vector3(-36, 0, -10);
        versionBug.GetComponent<RectTransform>().anchoredPosition = new Vector2(-39.5f, -7.75f);
	}

	public void goToScoreScreen () {
		startMove();
		destPos = new Vector3(36, 0, -10);
        versionBug.GetComponent<RectTransform>().anchoredPosition = new Vector2(32.5f, -7.75f);
	}

    public void debug()
    {
        Singleton<CPBNetwork>.Instance.debug();

        JsonUtility.FromJson<CPBPuzzleJSON>("{ \"pgn\": \"ok\", \"fen\": \"dead\", \"pltcount\": \"23\"}");
    }
    
    void Awake () {
        gameInProgress = false;
		goToMenu();
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        gameInProgress = Singleton<CPBGameManager>.Instance.gameInProgress;
		
		if(isMoveing) {
			// Elapsed time times speed over the distance gives constant speed: menu to game is 36
			// units, so with the default 5000 frac passes 1 after about 0.007 s and the position
			// snaps to destPos.
			double frac = ((Time.time - startMoveTime) * speed) / Vector3.Distance(origPos, destPos);
			
			transform.position = Vector3.Lerp(origPos, destPos, (float)frac);
			if(frac  >=1 ) {
				transform.position = destPos;
				isMoveing = false;
			}
		}
	}

	void OnGUI () {
		// Half of 9 times height over width, never below 8: a 1080 by 1920 portrait screen gives
		// 8, a 1080 by 2340 one gives 9.75.
		Camera.main.orthographicSize = Mathf.Max(8, 9 * ((float)Screen.height / (float)Screen.width) * 0.5f);
	}
}
