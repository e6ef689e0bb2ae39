/*
 * Runs one timed puzzle match from start to end. newGameByID resets the UI and clock, then fetches
 * a puzzle set over the network and fills a queue. loadNextPuzzle moves the queue front onto the
 * board. Players' moves come back through reportValidMove, reportInvalidMove and
 * reportPuzzleCompleted, which update the score, the score card breakdown, analytics and the
 * Skillz delegate. Update counts the clock down only while gameRunning, and reportGameEnd adds the
 * leftover-hint bonus before FinishGame submits the score. Focus and pause callbacks feed
 * isPaused, which can skip the current puzzle on return.
 */
using SkillzSDK;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CPBGameManager : Singleton<CPBGameManager>
{
    Animator _animationController;
	public Animator animationController
	{
		get
		{
			// The Animator is looked up by object name on first use and cached. The setter ignores
			// its value.
			if (_animationController == null)
			{
				_animationController = GameObject.Find("AnimationManager").GetComponent<Animator>();
			}
			
			return _animationController;
		}
		set
		{
			
		}
	}
	public CPBComboManager comboManager;
	public CPBMoveSpeedBonusIndicator speedBonusIndicator;
    public CPBTimeDelayHints timeDelayHints;
    public CPBSoundEffects SFX;
    public CPBSumbitScoreButton sumbitScoreBtn;
	public CPBScoreCard scoreCard;
    public CPBSkillzDelegate skillzDelegate;
    public CPBMoveLog moveLog;
    public CPBClockDisplay clockDisplay;
    public CPBBoard board;
    public CPBScoreDisplay scoreDisplay;
    public CPBPuzzleCheckboxes checkBoxes;
    public CPBHintButton hintButton;
    public CPBToMoveIcon toMoveIcon;

    //debug game
    public string debugPuzzleID = "67637";

    //Overlay Menus
    public CPBOverlayDisplay overlayDisplay;

    public CPBStipulation stipulation;

	public int currentScore
	{
		get 
		{
			return _currentScore;
		}
		set 
		{
            // Scores never go below zero. Callers that need the real change must compare against
            // the value read back after assignment, as reportInvalidMove does.
            _currentScore = Math.Max(0, value);
			scoreDisplay.score = _currentScore;
        }
	}
	public int hintsLeft
	{
		get
		{
            return hintButton.hintsLeft;
		}
		set
		{
            hintButton.hintsLeft = value;
		}
	}
	public bool hasShownHint
    {
		get 
		{
			return hintButton.hasShownHint;
		}
		set 
		{
			hintButton.hasShownHint = value;
		}
	}
	/// <summary>
	/// Time.time of the last clock tick. Update subtracts it to get elapsed seconds, and skipPuzzle
	/// moves it back to charge a time penalty.
	/// </summary>
	double lastUpdateTime;
    /// <summary>
    /// Start of the speed-bonus window. It is reset on puzzle load, on each valid move and on
    /// puzzle completion.
    /// </summary>
    public double lastValidMoveTime;
    public double puzzleStartTime;
    public int startingHintsLeft = 5;
    //statistics
    int lastScoreDelta;
	List<CPBPuzzle> puzzles;
    int _currentScore;
    bool _gameRunning;
    string lastMatchID;
    public int lastMoveScoreDelta;
    public double timeLostFocus;
    bool _isPaused;

    //Statistics
    int PR_wrongMoveCount;
    float PR_LoadTime;
    int PR_startScore;
    int PR_hints_used;
    string MR_name;
    string MR_skillz_dificulty;

    void Start()
    {
        Singleton<CPBAnalytics>.Instance.CheckAndFixDependenciesAsync();
    }

    public void showHint()
    {
        // Setting hasShownHint makes the next reportValidMove apply hintUsedModifier, which then
        // clears the flag.
        PR_hints_used++;
        hintsLeft -= 1;
        hasShownHint = true;
        board.showHint();
        Singleton<CPBAnalytics>.Instance.LogEventPuzzleTipUsed(hintsLeft);
            
    }

    public bool gameInProgress
	{
		get 
		{
			return board.puzzle != null;
		}
    }

	public bool gameRunning
	{
		get
		{
			return _gameRunning;
		}
		set
		{
			// lastUpdateTime is refreshed only on a false-to-true change, so time spent stopped
			// (loading, menus) is not charged to the clock on the first tick.
			if (value && _gameRunning != value)
			{
                lastUpdateTime = Time.time;
            }
			_gameRunning = value;
		}
	}

	protected CPBGameManager() { }

	void Update()
	{
		if (gameRunning)
		{
			// The clock loses real elapsed time each frame. If lastUpdateTime was pushed back by
			// skipPuzzle, that frame's delta includes the penalty.
			double deltaTime = Time.time - lastUpdateTime;
			lastUpdateTime = Time.time;
            clockDisplay.timeLeft -= deltaTime;
			if (clockDisplay.timeLeft <= 0)
			{
                Singleton<CPBAnalytics>.Instance.LogEventPuzzleTimeOut(currentScore - PR_startScore);
                Singleton<CPBAnalytics>.Instance.puzzleReport(false,false,PR_wrongMoveCount, Time.time - PR_LoadTime, currentScore - PR_startScore, PR_hints_used,board.puzzle.plyCount);
                // reportGameEnd sets gameRunning to false, so this timeout path runs once rather
                // than every following frame.
                reportGameEnd();
            }
        }
	}

	public void newGame(Match matchInfo)
	{
        Singleton<CPBAnalytics>.Instance.RegisterUser();
        string matchID = matchInfo.ID.ToString();
        //log data
        Singleton<CPBAnalytics>.Instance.matchID = matchID;
        Singleton<CPBAnalytics>.Instance.matchDificulty = matchInfo.SkillzDifficulty.ToString();
        Debug.Log("Match Dificuly = " + Singleton<CPBAnalytics>.Instance.matchDificulty);
        Singleton<CPBAnalytics>.Instance.matchName = matchInfo.Name.ToString();
        newGameByID(matchID);
    }

	public void newGameByID(string matchID)
	{
        // A null ID replays the previous match's ID, which allows a retry after a loading error.
        if (matchID == null)
        {
            matchID = lastMatchID;
        }
        lastMatchID = matchID;
        Camera.main.GetComponent<CPBCamera>().goToGame();
        animationController.SetTrigger("StartLoading");
		comboManager.reset();
        checkBoxes.reset();
        moveLog.reset();
        clockDisplay.timeLeft = CPBDefaults.timePerGame;
		lastUpdateTime = Time.time;
		hintsLeft = startingHintsLeft;
		hasShownHint = false;
		currentScore = 0;
		gameRunning = false;
		// puzzles is assigned only inside the success callback. The "NewGame" trigger fires after
		// the queue is full, and a failed request fires "LoadingError" instead.
		Singleton<CPBNetwork>.Instance.getPuzzleSet(matchID, (CPBPuzzleSetJSON puzzleSetJSON) => {
			puzzles = new List<CPBPuzzle>();
			for (int i = 0; i < puzzleSetJSON.puzzles.Count; i++)
			{
				CPBPuzzle puzzle = new CPBPuzzle(puzzleSetJSON.puzzles[i]);
				puzzles.Add(puzzle);
			}

			animationController.SetTrigger("NewGame");
        }, (UnityEngine.Networking.UnityWebRequest webRequestError) =>
        {
            //Report Problems with the Network
            Singleton<CPBAnalytics>.Instance.matchError(lastMatchID);
            animationController.SetTrigger("LoadingError");
        });
	}

	public void startGame()
	{
		// Goes through the gameRunning setter, so the clock starts measuring from now.
		gameRunning = true;
        timeDelayHints.gameStart();
        Singleton<CPBAnalytics>.Instance.newMatchStarted();
    }

	public void loadNextPuzzle()
	{
		// The queue is consumed from the front. When it is empty, loading the next puzzle ends the
		// game instead.
		if (puzzles.Count > 0)
		{
			hasShownHint = false;
            puzzleStartTime = Time.time;
            lastValidMoveTime = Time.time;
            speedBonusIndicator.reset();
            board.puzzle = puzzles[0];
            // checkBoxes.currentPuzzle is 0-based here, so the log shows it plus one, e.g. the
            // first puzzle of 10 as 1 of 10.
            moveLog.newPuzzle(checkBoxes.currentPuzzle + 1, checkBoxes.totalPuzzles, board.puzzle.startingMoveIsBlack, board.puzzle.turns);
            stipulation.stipulation = board.puzzle.stipulation;
            //monitoring Statistics
            PR_LoadTime = Time.time;
            PR_startScore = currentScore;
            PR_wrongMoveCount = 0;
            PR_hints_used = 0;
            //Log Analytic Event
            Singleton<CPBAnalytics>.Instance.puzzleID = puzzles[0].id;
            Singleton<CPBAnalytics>.Instance.LogEventPuzzleStart();
            puzzles.RemoveAt(0);
        }
		else
		{
			reportGameEnd();
		}
	}

    public void skipPuzzle()
    {
        // A skip is refused unless more time remains than the penalty, so skipping cannot run the
        // clock to zero or below.
        if (clockDisplay.timeLeft > CPBDefaults.timeLossForPuzzleSkip)
        {
            timeDelayHints.turnOffHints();
            // The penalty is charged through lastUpdateTime, so it is taken from the clock on the
            // next Update tick, and only while gameRunning.
            lastUpdateTime -= CPBDefaults.timeLossForPuzzleSkip;
            checkBoxes.puzzleFinished(true);
            moveLog.puzzleFinished(false, 0);
            Singleton<CPBAnalytics>.Instance.LogEventPuzzleSkipped();
            Singleton<CPBAnalytics>.Instance.puzzleReport(false,true,PR_wrongMoveCount, Time.time - PR_LoadTime,currentScore - PR_startScore,PR_hints_used,board.puzzle.plyCount);  
            animationController.SetTrigger("SkipPuzzle");
            // Peeks at the queue without loading. The next puzzle is loaded later by whatever
            // handles the "NewPuzzle" trigger.
            if (puzzles.Count > 0)
            {
                animationController.SetTrigger("NewPuzzle");
            }
            else
            {
                reportGameEnd();
            }
        }
    }

	public void reportBadPuzzle(string puzzleID)
	{
        Singleton<CPBAnalytics>.Instance.puzzleError(puzzleID);
        // A broken puzzle is reported to analytics and then treated as solved, so the player still
        // gets the completion score.
        reportPuzzleCompleted();
	}

	public void reportInvalidMove()
	{
        timeDelayHints.turnOffHints();
        animationController.SetTrigger("WrongMove");
        comboManager.wrongMove();
        SFX.playBadMove();
        int prevScore = currentScore;
		currentScore += CPBDefaults.incorrectMoveScore;
        // The delta is measured after the zero clamp. For example, a score of 3 with a penalty of
        // -5 leaves 0 and records -3, not -5.
        int deltaScore= currentScore-prevScore;
        scoreCard.wrongMovesScore += deltaScore;
        //Statistics
        PR_wrongMoveCount++;
        Singleton<CPBAnalytics>.Instance.LogEventWrongMove(deltaScore);
        moveLog.AddWrongMove(deltaScore);
 
        skillzDelegate.updateCurrentScore(currentScore);
    }

	public void reportValidMove()
	{
        timeDelayHints.turnOffHints();
        int comboMultiplier = comboManager.multiplier;
        // Seconds since the last valid move, puzzle load or puzzle completion.
        double timePassed = Time.time - lastValidMoveTime;
		lastValidMoveTime = Time.time;
        // The bonus falls linearly with time and stops at zero. If validMoveMaxTime were 100 and
        // validMoveTimeTic 10, a 4-second move would earn 100 - 40 = 60, and anything past 10
        // seconds would earn 0.
        int speedBonus = Mathf.RoundToInt(Mathf.Max(0, CPBDefaults.validMoveMaxTime - (float)timePassed * CPBDefaults.validMoveTimeTic));
        animationController.SetTrigger("CorrectMove");
        comboManager.correctMove();
        SFX.playGoodMove();
        speedBonusIndicator.reset();
        int score = CPBDefaults.validMoveBase * comboMultiplier + speedBonus;
        // The accuracy bonus is the part of the base earned by the combo, i.e. validMoveBase ×
        // (multiplier − 1). Base plus accuracy plus speed equals the unmodified score.
        int accuracyBonus = CPBDefaults.validMoveBase * comboMultiplier - CPBDefaults.validMoveBase;
        int spedBonus = speedBonus;
        int baseValue = CPBDefaults.validMoveBase;
        if (hasShownHint)
        {
            // Each part is rounded on its own, so after the hint modifier the score card parts can
            // differ from the awarded score by a point of rounding.
            score = Mathf.RoundToInt(score * CPBDefaults.hintUsedModifier);
            accuracyBonus = Mathf.RoundToInt(accuracyBonus * CPBDefaults.hintUsedModifier);
            spedBonus = Mathf.RoundToInt(spedBonus * CPBDefaults.hintUsedModifier);
            baseValue = Mathf.RoundToInt(baseValue * CPBDefaults.hintUsedModifier);
        }

        scoreCard.correctMoveScore += baseValue;
        scoreCard.accuracyBonus += accuracyBonus;
        scoreCard.moveSpeedScore += spedBonus;
        //Statistikcs
        Singleton<CPBAnalytics>.Instance.LogEventCorrectMove(score, accuracyBonus, spedBonus);

        lastScoreDelta = score;
		// recordMove reads lastMoveScoreDelta, so the score logged beside a move is the one from
		// the most recent reportValidMove.
		lastMoveScoreDelta = lastScoreDelta;
		hasShownHint = false;
		currentScore += lastScoreDelta;
		skillzDelegate.updateCurrentScore(currentScore);
    }

	public void recordMove(char pieceCode, string fromID, string tooID, bool isBlack)
	{
        // Only moves by the side that starts the puzzle carry a score. Replies by the other side
        // are logged with 0.
        moveLog.AddMove(pieceCode, fromID, tooID, isBlack != board.puzzle.startingMoveIsBlack ? 0 : lastMoveScoreDelta, isBlack);
    }

	public void reportPuzzleCompleted()
	{
        animationController.SetTrigger("PuzzleSuccess");
                // Restarting both timers means the next puzzle's first-move speed bonus is counted
                // from here.
                puzzleStartTime = Time.time;
                lastValidMoveTime = Time.time;
		int score = CPBDefaults.puzzleCompleteScore;
		lastScoreDelta = score;
		currentScore += score;
        scoreCard.puzzleCompleteScore += CPBDefaults.puzzleCompleteScore;
        moveLog.puzzleFinished(true, score);
        checkBoxes.puzzleFinished(false);
        Singleton<CPBAnalytics>.Instance.LogEventPuzzleSolved(currentScore - PR_startScore);
        Singleton<CPBAnalytics>.Instance.puzzleReport(true, false, PR_wrongMoveCount, Time.time - PR_LoadTime, currentScore - PR_startScore, PR_hints_used, board.puzzle.plyCount);
        skillzDelegate.updateCurrentScore(currentScore);
    }

	public void reportGameEnd()
	{
        // This persistent count is read by CPBNetwork.puzzleSetURL to force easy difficulty for a
        // player's first games.
        int games_number = PlayerPrefs.GetInt("NumberOfGamePlayed");
        games_number += 1;
        PlayerPrefs.SetInt("NumberOfGamePlayed", games_number);
        gameRunning = false;
		// Each unused hint is worth leftOverBonus, e.g. 3 hints left with a bonus of 50 adds 150.
		int score = hintsLeft * CPBDefaults.leftOverBonus;
		lastScoreDelta = score;
		currentScore += score;
        scoreCard.hintsLeftScore += score;
        scoreCard.updateBestScores(currentScore);
        Singleton<CPBAnalytics>.Instance.matchReport(
            scoreCard.puzzleCompleteScore.ToString(),
            scoreCard.moveSpeedScore.ToString(),
            scoreCard.accuracyBonus.ToString(),
            scoreCard.correctMoveScore.ToString(),
            scoreCard.wrongMovesScore.ToString(),
            scoreCard.hintsLeftScore.ToString(),
            currentScore.ToString());
        animationController.SetTrigger("FinishGame");
	}

    public void FinishGame()
    {
      
        //make sure score is submited
        if (!animationController.GetBool("SumbitScore"))
        {
            animationController.SetTrigger("SumbitScore");
            skillzDelegate.reportFinalScore(currentScore);
        }
        // Clearing the puzzle makes gameInProgress false.
        board.puzzle = null;
        currentScore = 0;
        //auto retun to menu for non-skillz game modes
        if(skillzDelegate.inUinity())
        {
            Camera.main.GetComponent<CPBCamera>().goToMenu();
        }
    }

    public void debug()
	{
	}

    public bool isPaused
    {
        get 
        {
            return _isPaused;
        }
        set
        {
            // The equality check makes the focus and pause callbacks, which can both fire for one
            // event, act only once per change.
            if (value != _isPaused)
            {
                if (value)
                {
                    timeLostFocus = Time.time;
                }
                else
                {
                    
                    // A running puzzle is skipped on return, at the skip time penalty, unless the
                    // delegate reports inUinity.
                    if (gameRunning&&!skillzDelegate.inUinity())
                    {
                        skipPuzzle();
                    }
 
                    double offTime = Time.time - timeLostFocus;
                    Debug.Log("App Lost Focus for "+offTime.ToString());
                    if (!skillzDelegate.matchInProgress){
                        skillzDelegate.abortMatch();
                    }
                }
                _isPaused = value;

            }
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            Singleton<CPBAnalytics>.Instance.LogEventAppLostFocus();
        }
        // Losing focus pauses and regaining it unpauses, feeding the same isPaused transitions as
        // OnApplicationPause.
        isPaused = !hasFocus;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        isPaused = pauseStatus;
    }

    public void debugPuzzles()
    {
        Camera.main.GetComponent<CPBCamera>().goToGame();
        animationController.SetTrigger("StartLoading");
       
        checkBoxes.reset();
        moveLog.reset();
        // The debug clock is fixed at 9 × 60 = 540 seconds instead of CPBDefaults.timePerGame.
        clockDisplay.timeLeft = 9*60;
        lastUpdateTime = Time.time;
        hintsLeft = startingHintsLeft;
        hasShownHint = false;
        currentScore = 0;
        gameRunning = false;
        string testID = debugPuzzleID;
        // Fetches a single puzzle by debugPuzzleID and runs it as a one-puzzle queue.
        Singleton<CPBNetwork>.Instance.getPuzzle(testID, (CPBPuzzleJSON puzzleJSON) =>
        {
            puzzles = new List<CPBPuzzle>();
            CPBPuzzle puzzle = new CPBPuzzle(puzzleJSON);
            puzzles.Add(puzzle);
            Debug.Log("Great Success!");
            animationController.SetTrigger("NewGame");
        }, (UnityEngine.Networking.UnityWebRequest webRequestError) =>
        {
            animationController.SetTrigger("LoadingError");
            Debug.Log("We Hasve an Error!");
        });

    }

    public void debugHandCraftedPuzzles()
    {
        Camera.main.GetComponent<CPBCamera>().goToGame();
        animationController.SetTrigger("StartLoading");
  
        checkBoxes.reset();
        moveLog.reset();
        clockDisplay.timeLeft = 9 * 60;
        lastUpdateTime = Time.time;
        hintsLeft = startingHintsLeft;
        hasShownHint = false;
        currentScore = 0;
        gameRunning = false;

        puzzles = new List<CPBPuzzle>();
        //Hand crafted puzzle
        string fen = "2R1R1nk/1p4rp/p1n5/3N2p1/1P6/2P5/P6P/2K5 b - - 1 1";
        string pgn = "[Event \"?\"]\n[Site \"?\"]\n[Date \"????.??.??\"]\n[Round \"?\"]\n[White \"?\"]\n[Black \"?\"]\n[Result \"*\"]\n[FEN \"r6r/p1qb2kp/8/3Q2p1/8/P4N2/1P3PPP/4R1K1 w - - 0 3\"]\n[SetUp \"1\"]\n\n3. Re7+ Kf8 4. Qf7# *";
        
        // Builds the puzzle locally from inline FEN and PGN text with no network call, so
        // "NewGame" fires immediately.
        CPBPuzzle puzzle = new CPBPuzzle(new CPBPuzzleJSON() { pgn=pgn,fen=fen,plycount="7",stipulation="NA",id= "Hand Crafted"});
        puzzles.Add(puzzle);
        Debug.Log("Great Success!");
        animationController.SetTrigger("NewGame");
    }

}
