/*
 * Sends gameplay analytics to Firebase and assembles a per-match JSON report that is posted
 * through CPBNetwork. Each move and puzzle event merges the five shared match fields from
 * standardParams with its own fields before logging. Events are logged only when inUinity is
 * false, which means outside the Windows and macOS editors. The report text in
 * gameReportJSONString follows a fixed order: newMatchStarted clears it, each puzzleReport call
 * adds one object, and matchReport closes it, wraps it with the match totals, posts it and clears
 * it again. Callers set the match identity properties before logging.
 */
using Firebase.Analytics;
using Firebase;
using Firebase.Database;
using Firebase.Unity.Editor;
using System;
using UnityEngine;
using UnityEngine.Networking;

public class CPBAnalytics : Singleton<CPBAnalytics>
{
    /// <summary>
    /// Holds the default FirebaseApp once CheckAndFixDependenciesAsync reports Available; it stays
    /// null for any other status.
    /// </summary>
    private Firebase.FirebaseApp app;

    protected CPBAnalytics() {  }

    private string _skillzID;
    private string _matchID;
    private string _matchName;
    private string _matchDificulty;
    private string _puzzleID;

    /// <summary>
    /// In either editor these two getters return the fixed text "Unity Build" whatever was
    /// assigned. Outside the editor they return the assigned value, or null if nothing was set.
    /// </summary>
    public string skillzID { get { return inUinity() ? "Unity Build" : _skillzID; } set { _skillzID = value; } }
    public string matchID { get { return inUinity() ? "Unity Build" : _matchID; } set { _matchID = value; } }
    public string matchName { get { return _matchName; } set { _matchName = value; } }
    /// <summary>
    /// A null backing value is replaced by "5" on first read and kept, so an unset difficulty is
    /// reported as "5". Assigning null brings the default back on the next read.
    /// </summary>
    public string matchDificulty { get { return _matchDificulty == null ? _matchDificulty = "5" : _matchDificulty; } set { _matchDificulty = value; } }
    public string puzzleID { get { return _puzzleID; } set { _puzzleID = value; } }

    /// <summary>
    /// Nothing assigns this at construction, so it is null until newMatchStarted or matchReport
    /// resets it.
    /// </summary>
    public string gameReportJSONString;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    #region  game Events

    /// <summary>
    /// Reads the properties at call time, so the editor overrides and the difficulty default also
    /// apply to every event that uses these five parameters.
    /// </summary>
    private Parameter[] standardParams()
    {
        return new Parameter[] {
            new Parameter("skillzID", skillzID),
            new Parameter("matchID", matchID),
            new Parameter("match_name", matchName),
            new Parameter("dificulty", matchDificulty),
            new Parameter("puzzleID", puzzleID),
        };
    }

    public void LogEventPuzzleStart()
    {
        if (!inUinity())
        {
            Parameter[] parms = standardParams();

            Parameter[] episodeParms = new Parameter[] {
                            new Parameter("event_type", "puzzle_start"),
                        };

            // Standard fields go first and event fields follow. Here 5 shared fields plus 1 event
            // field give an array of 6.
            Parameter[] combined = new Parameter[parms.Length + episodeParms.Length];
            parms.CopyTo(combined, 0);
            episodeParms.CopyTo(combined, parms.Length);
            // Every move and puzzle event is logged under the name "event", and only the
            // event_type parameter tells them apart.
            FirebaseAnalytics.LogEvent("event", combined);
        }
    }

    public void LogEventPuzzleTipUsed(int tipsLeft)
    {
        if (!inUinity())
        {
            Parameter[] parms = standardParams();

            Parameter[] episodeParms = new Parameter[] {
                            new Parameter("event_type", "tip_used"),
                            new Parameter("tips_remaining", tipsLeft+""),
                        };

            Parameter[] combined = new Parameter[parms.Length + episodeParms.Length];
            parms.CopyTo(combined, 0);
            episodeParms.CopyTo(combined, parms.Length);
            FirebaseAnalytics.LogEvent("event", combined);

        }
    }

    public void LogEventCorrectMove(int ScoreDelta, int accuracyBonus, int speedBonus)
    {
        if (!inUinity())
        {
            Parameter[] parms = standardParams();

            // Integers are turned into text with +"", so they arrive as string parameters; a
            // ScoreDelta of -20 becomes "-20".
            Parameter[] episodeParms = new Parameter[] {
                            new Parameter("event_type", "correct_move"),
                            new Parameter("score_delta", ScoreDelta+""),
                            new Parameter("accuracy_bonus", accuracyBonus+""),
                            new Parameter("speed_bonus", speedBonus+""),
                        };

            // The merged array here holds 5 + 4 = 9 parameters.
            Parameter[] combined = new Parameter[parms.Length + episodeParms.Length];
            parms.CopyTo(combined, 0);
            episodeParms.CopyTo(combined, parms.Length);
            FirebaseAnalytics.LogEvent("event", combined);

        }
    }
    public void LogEventWrongMove(int ScoreDelta)
    {
        if (!inUinity())
        {
            Parameter[] parms = standardParams();

            Parameter[] episodeParms = new Parameter[] {
                            new Parameter("event_type", "wrong_move"),
                            new Parameter("score_delta", ScoreDelta+"")
                        };

            Parameter[] combined = new Parameter[parms.Length + episodeParms.Length];
            parms.CopyTo(combined, 0);
            episodeParms.CopyTo(combined, parms.Length);
            FirebaseAnalytics.LogEvent("event", combined);

        }
    }

    public void LogEventPuzzleSkipped()
    {
        if (!inUinity())
        {
            Parameter[] parms = standardParams();

            Parameter[] episodeParms = new Parameter[] {
                            new Parameter("event_type", "puzzle_skiped")
                        };

            Parameter[] combined = new Parameter[parms.Length + episodeParms.Length];
            parms.CopyTo(combined, 0);
            episodeParms.CopyTo(combined, parms.Length);
            FirebaseAnalytics.LogEvent("event", combined);
        }
    }
    public void LogEventPuzzleSolved(int ScoreDelta)
    {
        if (!inUinity())
        {
            Parameter[] parms = standardParams();

            Parameter[] episodeParms = new Parameter[] {
                            new Parameter("event_type", "puzzle_solved"),
                            new Parameter("score_delta", ScoreDelta+"")
                        };

            Parameter[] combined = new Parameter[parms.Length + episodeParms.Length];
            parms.CopyTo(combined, 0);
            episodeParms.CopyTo(combined, parms.Length);
            FirebaseAnalytics.LogEvent("event", combined);
        }
    }

    public void LogEventPuzzleTimeOut(int ScoreDelta)
    {
        if (!inUinity())
        {
            Parameter[] parms = standardParams();

            Parameter[] episodeParms = new Parameter[] {
                            new Parameter("event_type", "puzzle_timeout"),
                            new Parameter("score_delta", ScoreDelta+"")
                        };

            Parameter[] combined = new Parameter[parms.Length + episodeParms.Length];
            parms.CopyTo(combined, 0);
            episodeParms.CopyTo(combined, parms.Length);
            FirebaseAnalytics.LogEvent("event", combined);
        }
    }

    public void LogEventAppLostFocus()
    {
        if (!inUinity())
        {
            Parameter[] parms = standardParams();

            Parameter[] episodeParms = new Parameter[] {
                            new Parameter("event_type", "app_lost_focus")
                        };

            Parameter[] combined = new Parameter[parms.Length + episodeParms.Length];
            parms.CopyTo(combined, 0);
            episodeParms.CopyTo(combined, parms.Length);
            FirebaseAnalytics.LogEvent("event", combined);
        }
    }

    private void resetGameReportJSONString()
    {
        // Opens the puzzle_reports array with no closing bracket or outer braces. puzzleReport
        // appends the entries and matchReport closes the array.
        gameReportJSONString = "\"puzzle_reports\":[";
    }
    
    /// <summary>
    /// Logs one puzzle's outcome under "puzzle_report" and also appends the same values to the
    /// match report text. The append still happens in the editor, where no event is sent.
    /// </summary>
    public void puzzleReport(bool did_complete, bool did_skip, int wrong_moves, float time_visible, int score_delta, int hints_used, string plyCount)
    {
        if (!inUinity())
        {
            Parameter[] parms = standardParams();

            Parameter[] episodeParms = new Parameter[] {
                            new Parameter("did_complete",did_complete+""),
                            new Parameter("did_skip",did_skip+""),
                            new Parameter("wrong_moves",wrong_moves ),
                            new Parameter("time_visible",time_visible ),
                            new Parameter("score_delta",score_delta ),
                            new Parameter("hints_delta",hints_used ),
                            new Parameter("ply_count",plyCount)
                        };

            Parameter[] combined = new Parameter[parms.Length + episodeParms.Length];
            parms.CopyTo(combined, 0);
            episodeParms.CopyTo(combined, parms.Length);
            FirebaseAnalytics.LogEvent("puzzle_report", combined);
        }

        // Every value, numbers and booleans included, is written as a quoted string, and a true
        // did_skip appears as "True" through bool's ToString. Each object ends with a comma, and
        // matchReport trims the last one. plyCount is not written here.
        this.gameReportJSONString += "{\"PID\":\"" + puzzleID + 
             "\",\"did_skip\":\"" + (did_skip ) +
            "\",\"did_complete\":\"" + (did_complete ) + 
            "\",\"wrong_moves\":\"" + (wrong_moves) + 
            "\",\"time_visible\":\"" + (time_visible ) + 
            "\",\"score_delta\":\"" + (score_delta ) + 
            "\",\"hints_delta\":\"" + (hints_used ) + 
            "\"},";
    }

    /// <summary>
    /// Sends the match totals, then finishes the report: it removes the last trailing comma, closes
    /// the array and places the match fields in front inside one outer object.
    /// </summary>
    public void matchReport(string puzzleFinish, string speedScore, string accuracyScore, string correctMoveScore, string wrongMovesScore, string tipsScore, string finalScore)
    {
        if (!inUinity())
        {
            // Builds its own parameter list instead of calling standardParams, so puzzleID is not
            // included.
            Parameter[] parms = new Parameter[] {
                new Parameter("skillzID", skillzID),
                new Parameter("matchID", matchID),
                new Parameter("match_name", matchName),
                new Parameter("difficulty", matchDificulty),
                new Parameter("puzzle_finish", puzzleFinish),
                new Parameter("speed_score", speedScore),
                new Parameter("accuracy_score", accuracyScore),
                new Parameter("correct_move_score", correctMoveScore),
                new Parameter("wrong_move_score", wrongMovesScore),
                new Parameter("tips_score", tipsScore),
                new Parameter("final_score", finalScore)
            };

            FirebaseAnalytics.LogEvent("match_report", parms);
        }


        // With two puzzles the text ends "...},{...}," and becomes "...},{...}]". With no puzzles,
        // "puzzle_reports":[ becomes "puzzle_reports":[]. If the field is still null because no
        // reset has run, TrimEnd throws a NullReferenceException.
        this.gameReportJSONString = this.gameReportJSONString.TrimEnd(new[] { ',' });
        this.gameReportJSONString += "]";
        // The closed puzzle_reports text is appended after a comma, so it becomes the last member
        // of the outer object.
        this.gameReportJSONString = "{\"matchID\":\"" + matchID +
            "\",\"skillzID\":\"" + skillzID +
            "\",\"match_name\":\"" + matchName +
            "\",\"difficulty\":\"" + matchDificulty +
            "\",\"puzzle_finish\":\"" + puzzleFinish +
            "\",\"speed_score\":\"" + speedScore +
            "\",\"accuracy_score\":\"" + accuracyScore +
            "\",\"correct_move_score\":\"" + correctMoveScore +
            "\",\"wrong_move_score\":\"" + wrongMovesScore +
            "\",\"tips_score\":\"" + tipsScore +
            "\",\"final_score\":\"" + finalScore +
            "\"," + gameReportJSONString +
            "}";
        Debug.Log(this.gameReportJSONString);

        // The post is asynchronous, and both callbacks only write to the log.
        CPBNetwork.Instance.postGameReport(this.gameReportJSONString, (CPBPuzzleSetJSON puzzleSetJSON) =>
        {
            Debug.Log("Great SUccess !!");
        }, (UnityWebRequest webRequestError) => {
            Debug.Log(webRequestError.ToString());
        });

        // Resetting right away leaves the posted payload unchanged, because strings are immutable
        // and the call has already received the finished value.
        resetGameReportJSONString();
    }

    public void puzzleError(string PID)
    {
        if (!inUinity())
        {
            Parameter[] parms = new Parameter[] {
                new Parameter("PID", PID)
            };
            FirebaseAnalytics.LogEvent("puzzle_error", parms);
        }
    }

    /// <summary>
    /// The matchID parameter hides the property of the same name, so the value logged is the
    /// argument, not the stored match ID.
    /// </summary>
    public void matchError(string matchID)
    {
        if (!inUinity())
        {
            Parameter[] parms = new Parameter[] {
            new Parameter("matchID", matchID)
        };
        FirebaseAnalytics.LogEvent("match_error", parms);
        }
    }

    public void usdedTutorial()
    {
        if (!inUinity())
            FirebaseAnalytics.LogEvent("tutorial_viewed");
    }

    public void newMatchStarted()
    {
        if (!inUinity())
            FirebaseAnalytics.LogEvent("new_match_started");
        // The reset runs even in the editor, so each new match starts a fresh report whether or
        // not the event is sent.
        resetGameReportJSONString();
    }


    #endregion


    public void RegisterUser()
    {
        if (!inUinity())
        {
            // Outside the editor the player ID is stored only as a user property; _skillzID is not
            // set here.
            FirebaseAnalytics.SetUserProperty("skillzID", SkillzCrossPlatform.GetCurrentPlayerId().ToString()); //The ID for the respective player in the client application (string)
        }
        else
        {
            // The value is stored, but in the editor the skillzID getter still returns "Unity
            // Build".
            skillzID = "Unity / Sandbox";
        }
    }

    public void CheckAndFixDependenciesAsync()
    {
        // ContinueWith without a scheduler runs the continuation on a thread-pool thread, and
        // task.Result rethrows if the check itself failed.
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            var dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                // Create and hold a reference to the FirebaseApp.
                app = Firebase.FirebaseApp.DefaultInstance;
            }
            else
            {
                Debug.LogError(System.String.Format(
                  "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                // Firebase Unity SDK is not safe to use here.
            }
        });
    }

    public bool inUinity()
    {
        // Every other platform returns false, so events are sent and the ID properties return
        // their stored values.
        return Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor;
    }
}
