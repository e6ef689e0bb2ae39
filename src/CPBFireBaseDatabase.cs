/*
 * Writes a puzzle report object to the Firebase Realtime Database under puzzle_report. OLDinit
 * must run before savePuzzleReport, because it is the only place where db, the root reference, is
 * assigned. Until then savePuzzleReport fails with a NullReferenceException.
 */
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Unity.Editor;
using System;
using UnityEngine;

public class CPBFireBaseDatabase : Singleton<CPBFireBaseDatabase>
{

    protected CPBFireBaseDatabase() {  }

    private DatabaseReference db;

    /// <summary>
    /// Returns the seconds since the Unix epoch in UTC as a double with fractions, recomputed on
    /// every read.
    /// </summary>
    private double timeSinceEpoch
    {
        get {
            System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            return (System.DateTime.UtcNow - epochStart).TotalSeconds;
        }
    }

    public void OLDinit()
    {
        // Anonymous sign-in is started but not awaited, so the editor setup and the db assignment
        // below run before it finishes.
        Firebase.Auth.FirebaseAuth.DefaultInstance
          .SignInAnonymouslyAsync().ContinueWith(task => {
              if (task.IsCanceled)
              {
                  Debug.LogError("SignInAnonymouslyAsync was canceled.");
                  return;
              }
              if (task.IsFaulted)
              {
                  Debug.LogError("SignInAnonymouslyAsync encountered an error: " + task.Exception);
                  return;
              }

              Firebase.Auth.FirebaseUser newUser = task.Result;
              Debug.LogFormat("User signed in successfully: {0} ({1})",
                  newUser.DisplayName, newUser.UserId);
          });

        // These calls set the editor database URL and the service-account credentials on the
        // default app before the database instance is requested.
        Firebase.Unity.Editor.FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance, "https://game-project.example/");
        Firebase.Unity.Editor.FirebaseEditorExtensions.SetEditorP12FileName(FirebaseApp.DefaultInstance, "SERVICE_ACCOUNT_KEY_FILE.p12");
        Firebase.Unity.Editor.FirebaseEditorExtensions.SetEditorServiceAccountEmail(FirebaseApp.DefaultInstance, "service-account@game-project.example");
        Firebase.Unity.Editor.FirebaseEditorExtensions.SetEditorP12Password(FirebaseApp.DefaultInstance, "P12_PASSWORD_PLACEHOLDER");

        Debug.Log("Firebase Data Base init");
        db = FirebaseDatabase.DefaultInstance.RootReference;
    }

    

    public void savePuzzleReport(string PID, bool did_complete, bool did_skip, int wrong_moves, float time_visible, int score_delta, int hints_used)
    {
        // The three rate fields are always set to 1 and report_count to 0. The int arguments widen
        // to the float fields.
        CPBPuzzleReport puzzleReport = new CPBPuzzleReport
        {
            PID = PID,
            completion_rate = 1f,
            skip_rate = 1f,
            time_out_rate = 1f,
            time_visible = time_visible ,
            score_delta = score_delta,
            wrong_moves = wrong_moves,
            hints_used = hints_used,
            report_count = 0
        };

        string json = JsonUtility.ToJson(puzzleReport);
        Debug.Log(json);
        // Writes to puzzle_report/puzzle_<PID>, so PID "42" gives puzzle_report/puzzle_42,
        // replacing any value stored there. The returned task is not awaited.
        db.Child("puzzle_report").Child("puzzle_" + PID).SetRawJsonValueAsync(json);
    }
}
