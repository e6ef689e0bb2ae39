/*
 * Score breakdown panel that mirrors each score component into its UI Text and keeps best scores
 * in PlayerPrefs. On Awake it registers itself as the game manager's scoreCard and calls
 * updateBestScores with 0 so the best-score labels are filled. updateBestScores keeps an all-time
 * best, a best for the current date, and seven dated slots for today and the six days before, from
 * which the week's best is taken. reset zeroes every component and refreshes each label through
 * the setters.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;

public class CPBScoreCard : MonoBehaviour { 

    public Text puzzleCompleteText;
    public Text speedBonusText;
    public Text correctMoveText;
    public Text accuracyBonusText;
    public Text leftOverHintText;
    public Text wrongMoveText;
    public Text FinialScoreText;
    public Text TodaysBestText;
    public Text ThisWeeksBestText;
    public Text AllTimeBestText;

    private double _puzzleCompleteScore = 0.0;
    private double _correctMoveScore = 0.0;
    private double _accuracyBonus = 0.0;
    private double _moveSpeedScore = 0.0;
    private double _hintsLeftScore = 0.0;
    private double _wrongMovesScore = 0.0;
    private DateTime today;

    public double puzzleCompleteScore {
        get { return _puzzleCompleteScore; }
        set {
            _puzzleCompleteScore = value;
            // The format "{0:0}" rounds to a whole number, so 12.6 shows as "+13"; the plus sign
            // marks these components as additions.
            puzzleCompleteText.text = String.Format("+{0:0}",value);
        }
    }
    public double correctMoveScore {
        get { return _correctMoveScore; }
        set {
            _correctMoveScore = value;
            correctMoveText.text = String.Format("+{0:0}",value);
        }
    }
    public double accuracyBonus {
        get { return _accuracyBonus; }
        set {
            _accuracyBonus = value;
            accuracyBonusText.text = String.Format("+{0:0}",value);
        }
    }
    public double moveSpeedScore {
        get { return _moveSpeedScore; }
        set {
            _moveSpeedScore = value;
            speedBonusText.text = String.Format("+{0:0}",value);
        }
    }
    public double hintsLeftScore {
        get { return _hintsLeftScore; }
        set {
            _hintsLeftScore = value;
            leftOverHintText.text = String.Format("+{0:0}",value);
        }
    }
    public double wrongMovesScore {
        get { return _wrongMovesScore; }
        set {
            _wrongMovesScore = value;
            // No plus sign here, so a negative penalty shows its own minus.
            wrongMoveText.text = String.Format("{0:0}",value);
        }
    }

    private void Awake() {
        Singleton<CPBGameManager>.Instance.scoreCard = this;
        // Passing 0 refreshes the labels, but on a new date it also records 0 as today's best.
        updateBestScores(0.0);

    }
  

    public void updateBestScores(double finalScore) {
        var versionString = PlayerPrefs.GetString("Version");
        bool reset = false;
        // Any stored version other than 0.3 sets reset. A reset forces the all-time and today's
        // bests to this score and zeroes the stored week slots.
        if(versionString != "0.3") {
            PlayerPrefs.SetString("Version","0.3");
            reset = true;
        }

        today = DateTime.Today;
        // Dates are compared as short-date strings, so stored keys match only when they were
        // formatted the same way.
        var todayString = today.ToString("d");

        // All time best
        double allTimeBest = PlayerPrefs.GetFloat("AllTimeBestScore");
        if(allTimeBest < finalScore || reset) {
            allTimeBest = finalScore;
            // PlayerPrefs holds floats, so scores are narrowed to float when saved.
            PlayerPrefs.SetFloat("AllTimeBestScore",(float) finalScore);
        }

        // Daily best
        double todaysBest = PlayerPrefs.GetFloat("TodaysBestScore");
        var todaysBestDate = PlayerPrefs.GetString("TodaysBestString");
        // The first call on a new date replaces today's best even with a lower score, and later
        // calls keep the higher one. For example, a stored 100 from today and a final 120 give
        // 120.
        if(todayString != todaysBestDate) {
            todaysBest = finalScore;
            PlayerPrefs.SetString("TodaysBestString",todayString);
            PlayerPrefs.SetFloat("TodaysBestScore",(float) finalScore);

        } else if(todaysBest < finalScore || reset) {
            todaysBest = finalScore;
            PlayerPrefs.SetFloat("TodaysBestScore",(float) finalScore);
        }

        // Get the best over the last 7 days previous results
        Dictionary<string,double> dateStringAndScore = new Dictionary<string,double>();
        // The keys are today and the six prior dates, each starting at 0.
        for(int i = 0;i < 7;i++) {
            var dateString = today.AddDays(-i).ToString("d");
            dateStringAndScore.Add(dateString,0);
        }


        double weeksBest = 0.0;
        for(int i = 0;i < 7;i++) {
            var dateString = PlayerPrefs.GetString("DateString-"+i);
            var score = PlayerPrefs.GetFloat("DateScore-"+i);
            // Stored slots whose date falls outside the seven-day window are ignored, so older
            // scores drop out of the week's best.
            if(dateStringAndScore.ContainsKey(dateString)) {
                dateStringAndScore[dateString] = score;
                if(reset) {
                    dateStringAndScore[dateString] = 0.0;
                }
                weeksBest = Math.Max(weeksBest,score);
            }
        }

        // Today's best is always written into today's slot; the week's best is raised to it.
        if(weeksBest < todaysBest || reset) {
            weeksBest = todaysBest;
        }
        dateStringAndScore[todayString] = todaysBest;

        // Slots are rewritten in date order, with slot 0 for today and slot 6 for six days ago.
        for(int i = 0; i < 7; i++) {
            var dateString = today.AddDays(-i).ToString("d");
            PlayerPrefs.SetString("DateString-"+i,dateString);
            PlayerPrefs.SetFloat("DateScore-"+i, (float)dateStringAndScore[dateString]);
        }
        PlayerPrefs.Save();

        // Every label is rounded to a whole number with no sign prefix.
        FinialScoreText.text = String.Format("{0:0}", finalScore);
        TodaysBestText.text = String.Format("{0:0}", todaysBest);
        ThisWeeksBestText.text = String.Format("{0:0}", weeksBest);
        AllTimeBestText.text = String.Format("{0:0}", allTimeBest);

    }

  

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {

	}

    public void reset() {
        // Each assignment also refreshes its label through the property setter.
        puzzleCompleteScore = 0.0;
        correctMoveScore = 0.0;
        accuracyBonus = 0.0;
        moveSpeedScore = 0.0;
        hintsLeftScore = 0.0;
        wrongMovesScore = 0.0;
    }
}
