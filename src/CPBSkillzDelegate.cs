/*
 * Connects the game to the Skillz SDK. It registers itself with the game manager on Awake, turns
 * the match-start callback into a new game with a hint allowance, and forwards scores and aborts
 * to the SDK. In the Windows or macOS editor it skips the SDK: it starts a fixed puzzle directly
 * and reports a match as always in progress.
 */
using System;
using UnityEngine;
using SkillzSDK;
using UnityEngine.SceneManagement;

public class CPBSkillzDelegate : MonoBehaviour, SkillzMatchDelegate
{
    bool hasLaunchedSkillz = false;
    
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void Awake()
    {
        // Other components, such as the sound effects, reach this instance through the game
        // manager, so it must be registered before they use it.
        Singleton<CPBGameManager>.Instance.skillzDelegate = this;
    }

    public void OnMatchWillBegin(Match matchInfo)
    {
        Player player = SkillzCrossPlatform.GetPlayer();

        if (player != null)
        {
            Debug.Log("Player Object " + player.ID);
            Singleton<CPBAnalytics>.Instance.skillzID = player.ID.ToString();

        }

        if (matchInfo.GameParams.ContainsKey("tip_count"))
        {
            // Int32.Parse throws a FormatException if tip_count isn't an integer; without the key
            // the match starts with 5 hints.
            Singleton<CPBGameManager>.Instance.startingHintsLeft = Int32.Parse(matchInfo.GameParams["tip_count"]);
        }
        else
        {
            Singleton<CPBGameManager>.Instance.startingHintsLeft = 5;
        }

            //setup for this match
        Singleton<CPBGameManager>.Instance.newGame(matchInfo);
            
        

    }

    public void skillzWillLaunch()
    {
        Debug.Log("Launching");
    }

    public void skillzLaunchHasCompleted()
    {
        Debug.Log("Launched v2");
    }

    public void skillzWillExit()
    {
        Debug.Log("Exit");
        hasLaunchedSkillz = false;
        // Both exit callbacks send the camera back to the menu, and this one also quits the app on
        // iPhone.
        Camera.main.GetComponent<CPBCamera>().goToMenu();

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.Quit();
        }
    }

    public void OnSkillzWillExit()
    {
        hasLaunchedSkillz = false;
        Camera.main.GetComponent<CPBCamera>().goToMenu();
    }

    public void Play()
    {
        Debug.Log("Play");

        if (inUinity())
        {
            // In the editor a fixed puzzle id is loaded without launching Skillz.
            Singleton<CPBGameManager>.Instance.newGameByID("1327902721");
        }
        else
        {
            hasLaunchedSkillz = true;
            SkillzCrossPlatform.LaunchSkillz(this);
        }

    }

    public void abortMatch()
    {
        SkillzCrossPlatform.AbortMatch();
    }

    
    public bool matchInProgress { 
        get {
            if( inUinity() ){
                return true;
            }

            return SkillzCrossPlatform.IsMatchInProgress();

            
        }
        set {
        } }

    public bool inUinity()
    {
        // Every other platform, including built players, counts as outside the editor.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return true;
        }

        return false;
    }

    public void updateCurrentScore(double score)
    {
        // Scores are sent to the SDK as strings, and only outside the editor.
        if (!inUinity())
        {
            SkillzCrossPlatform.UpdatePlayersCurrentScore(score.ToString());
        }
    }

    public void reportFinalScore(double score)
    {
        if (!inUinity())
        {
            SkillzCrossPlatform.ReportFinalScore(score.ToString());
        }

    }

}
