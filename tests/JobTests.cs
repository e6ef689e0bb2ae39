using System.Text.Json;
using Firebase;
using Firebase.Analytics;
using Firebase.Database;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of the game, played through the scene Host builds.</summary>
public class JobTests : GameTest
{
    /// <summary>
    /// Is null while no puzzle is loaded. Facts compare it before and after an action to see
    /// whether the next puzzle has replaced the current one.
    /// </summary>
    string Pid { get { return Board.puzzle?.id; } }

    /// <summary>
    /// The id must be stored before the command runs, because the debug loader reads debugPuzzleID
    /// when the command executes.
    /// </summary>
    void DebugPuzzle(string id)
    {
        Game.debugPuzzleID = id;
        Do("debug puzzle");
    }

    [Fact]
    public void StartMatch()
    {
        SkillzCrossPlatform.gameParams["tip_count"] = "3";
        Do("play");
        Assert.True(SkillzCrossPlatform.IsMatchInProgress());
        Assert.Equal("4242", FirebaseAnalytics.userProperties["skillzID"]);
        Assert.Equal(3, Game.hintsLeft);
        // The path carries the match ID, then 10, then 1, the difficulty the constructor set.
        Assert.Contains("/api/v1/puzzleset/" + SkillzCrossPlatform.currentMatch.ID + "/10/1/?format=json", Server.requests);
        Assert.True(InState("Idle"));
        Assert.NotNull(Board.puzzle);
    }

    [Fact]
    public void StartMatchInEditor()
    {
        // In the editor platform no match is created. The request uses a fixed set ID, hintsLeft
        // comes out as 5, and no analytics events are logged.
        Application.platform = RuntimePlatform.WindowsEditor;
        Do("play");
        Assert.Null(SkillzCrossPlatform.currentMatch);
        Assert.Contains("/api/v1/puzzleset/1327902721/10/1/?format=json", Server.requests);
        Assert.Equal(5, Game.hintsLeft);
        Assert.NotNull(Board.puzzle);
        Assert.Empty(FirebaseAnalytics.events);
    }

    [Fact]
    public void DownloadPuzzleSetAndRetryAfterFailure()
    {
        // The difficulty asked is forced to 1 until three games were played.
        SkillzCrossPlatform.difficulty = 3;
        // Pressing Play and running one raw RunFrame skips Frame's Settle. The loading text can
        // then be seen while the download is still out.
        Frames(20);
        scene.buttons["Play"].Press();
        EngineLoop.RunFrame(Step);
        Assert.True(scene.overlay.GetComponent<CPBOverlayDisplay>().loadingText.enabled);
        PlayUntil(() => InState("Idle"));
        Assert.Contains("/api/v1/puzzleset/" + SkillzCrossPlatform.currentMatch.ID + "/10/1/?format=json", Server.requests);
        // After three recorded games the requested difficulty is no longer forced, so the retry
        // below asks for /3/.
        PlayerPrefs.SetInt("NumberOfGamePlayed", 3);

        // The first root is a port whose listener FreePort has already stopped, so nothing
        // answers. The second reaches the server on a path it does not serve. Both must end in
        // LoadingError.
        foreach (string root in new[] { "http://127.0.0.1:" + FreePort() + "/api/v1/", "http://127.0.0.1:" + Server.port + "/none/" })
        {
            CPBSettings.Instance.serverRootURL = root;
            Do("play");
            Assert.True(InState("LoadingError"));
            Assert.NotNull(GameObject.Find("Loading Error Panel"));

            CPBSettings.Instance.serverRootURL = "http://127.0.0.1:" + Server.port + "/api/v1/";
            // Clearing here makes the Equal below see only the retry's single request.
            Server.requests.Clear();
            Do("retry");
            Assert.Equal(new[] { "/api/v1/puzzleset/" + SkillzCrossPlatform.currentMatch.ID + "/10/3/?format=json" }, Server.requests);
            Assert.True(InState("Idle"));
            Assert.Null(GameObject.Find("Loading Error Panel"));
        }
    }

    [Fact]
    public void CountDownAndStart()
    {
        scene.buttons["Play"].Press();
        PlayUntil(() => InState("NewGame"));
        CPBOverlayDisplay overlay = scene.overlay.GetComponent<CPBOverlayDisplay>();
        Assert.True(overlay.gameStartCountDownText.enabled);
        Assert.Equal("3", overlay.gameStartCountDownText.text);
        Assert.Equal("Submit Score", TextOf("Submit Score", "Label"));
        Assert.Equal("+0", Game.scoreCard.puzzleCompleteText.text);
        Assert.False(Game.gameRunning);

        PlayUntil(() => InState("NewPuzzle"));
        CPBSoundEffects sfx = Game.SFX;
        // The first countdown clip plays twice and the second clip once.
        Assert.Equal((2, 1), (sfx.coundDown32.playCount, sfx.coundDown1.playCount));
        Assert.True(Game.gameRunning);
        Assert.Contains(FirebaseAnalytics.events, e => e.Key == "new_match_started");
        Frames(30);
        // Thirty frames at Step = 1/30 add one second of game time, so the clock has dropped just
        // below where the countdown left it.
        Assert.InRange(Game.clockDisplay.timeLeft, 118, 119.5);
        PlayUntil(() => !overlay.gameStartCountDownText.enabled);
        Assert.Equal("-1", overlay.gameStartCountDownText.text);
    }

    [Fact]
    public void ShowPuzzle()
    {
        DebugPuzzle("1005");
        Assert.Equal(9, Board.pieces.Count);
        Assert.Equal("Rook", Board.tiles["A8"].piece.kind);
        Assert.True(Board.tiles["A8"].piece.isBlack);
        Assert.True(Game.toMoveIcon.isBlack);
        // With Black to move the board is turned 180 degrees.
        Assert.Equal(180, Board.transform.eulerAngles.z);
        Assert.Equal("Puzzle 1/10 - Black checkmates in 1", LogRows()[0]);
        Assert.Equal("PID: 1005", TextOf("Puzzle ID", "Text"));
        Assert.True(scene.stipulation.activeSelf);
        Assert.Equal("Black checkmates in 1", scene.stipulation.GetComponent<CPBStipulation>().stipulation);
    }

    [Fact]
    public void SelectPiece()
    {
        DebugPuzzle("67637");
        Do("tap a1");
        Assert.True(Board.tiles["A1"].isSelected);
        // Marked sorts the ids, so the expected list is in alphabetical order, not in the order
        // the rook's moves are found.
        Assert.Equal(new[] { "A2", "A3", "A4", "A5", "A6", "A7", "A8", "B1", "C1", "D1", "E1", "F1" }, Marked());
        Do("tap a7");
        // Only the tapped destination is flagged; the square A6 on the same file is not.
        Assert.True(Board.tiles["A7"].isPreviouslyTriedPosibleMove);
        Assert.False(Board.tiles["A6"].isPreviouslyTriedPosibleMove);
        Do("tap a1");
        Assert.False(Board.tiles["A1"].isSelected);
        Assert.Empty(Marked());
    }

    [Fact]
    public void PlayMove()
    {
        DebugPuzzle("1008");
        Do("tap d2", "tap d8");
        // The score is 100 plus the speed score truncated to int. For example, a speed score of
        // 180.7 gives 280.
        Assert.Equal(100 + (int)Game.scoreCard.moveSpeedScore, Game.currentScore);
        Assert.InRange(Game.scoreCard.moveSpeedScore, 150, 200);
        Assert.Equal("Rook", Board.tiles["D8"].piece.kind);
        Assert.True(Board.tiles["D8"].piece.isBlack);
        string[] log = LogRows();
        Assert.Equal("1. White Queen D2-D8 +" + Game.currentScore, log[1]);
        // The solver's move is followed at once by the puzzle's reply, logged as row 2.
        Assert.Equal("2. Black Rook C8-D8", log[2]);

        int before = Game.currentScore;
        Do("tap d1", "tap d7");
        // A wrong move costs 20 points and the piece stays on D1.
        Assert.Equal(before - 20, Game.currentScore);
        Assert.Equal("Rook", Board.tiles["D1"].piece.kind);
        Assert.Equal("Wrong Move -20", LogRows().Last());
        Do("tap d7");
        // Repeating the same wrong target is logged with a count, "(x2)", and a doubled penalty.
        Assert.Equal("Wrong Move (x2) -40", LogRows().Last());
        Assert.True(Board.tiles["D7"].isPreviouslyTriedPosibleMove);
    }

    [Fact]
    public void PromotePawn()
    {
        DebugPuzzle("1006");
        Do("tap g7", "tap g8");
        Assert.True(Board.pawnChangePanel.isVisible);
        Do("promote r");
        Assert.Equal("Wrong Move", LogRows().Last());
        Assert.Equal("Pawn", Board.tiles["G7"].piece.kind);
        // The pawn stays selected after a wrong move.
        Do("tap g8", "promote q");
        Assert.Equal("Queen", Board.tiles["G8"].piece.kind);
        Assert.Equal("King", Board.tiles["H6"].piece.kind);

        // In the second position the Black line leaves a Black queen on C1 and no promotion panel
        // open.
        DebugPuzzle("1007");
        Do("tap a8", "tap a1");
        Assert.Equal("Queen", Board.tiles["C1"].piece.kind);
        Assert.True(Board.tiles["C1"].piece.isBlack);
        Assert.False(Board.pawnChangePanel.isVisible);
    }

    [Fact]
    public void SolvePuzzle()
    {
        Do("play");
        string first = Pid;
        while (Pid == first) PlaySolverMove();
        Assert.Contains("Puzzle Finished +400", LogRows());
        Assert.StartsWith("Puzzle 2/10 - ", LogRows().Last());
        Assert.Equal(400, Game.scoreCard.puzzleCompleteScore);
        Assert.Equal("puzzleSolvedHex", player.Boxes()[0]);

        DebugPuzzle("67637");
        // Solving this position is expected to end in the ScoreScreen state.
        Do("tap a1", "tap a8");
        Assert.True(InState("ScoreScreen"));
    }

    [Fact]
    public void Hint()
    {
        DebugPuzzle("1004");
        Do("hint");
        Assert.Equal(4, Game.hintsLeft);
        // Assert.Single returns the only hinted tile, which must be one of the two squares
        // allowed.
        CPBTile hinted = Assert.Single(Board.tiles.Values, t => t.isHint);
        Assert.Contains(hinted.id, new[] { "A1", "E1" });
        Assert.Equal(CPBDefaults.tileHint, hinted.GetComponent<SpriteRenderer>().color);
        Assert.False(scene.buttons["Tip On Puzzle"].interactable);
        // Clearing hasShownHint while hintsLeft is 0 still leaves the tip button non-interactable.
        Game.hasShownHint = false;
        Game.hintsLeft = 0;
        Assert.False(scene.buttons["Tip On Puzzle"].interactable);
    }

    [Fact]
    public void SkipPuzzle()
    {
        Do("play");
        string first = Pid;
        double before = Game.clockDisplay.timeLeft;
        Do("skip");
        Assert.NotEqual(first, Pid);
        // The skip costs 10 seconds. The frames the command runs may add up to 2 more, hence the
        // range 10 to 12.
        Assert.InRange(before - Game.clockDisplay.timeLeft, 10, 12);
        Assert.Contains("Puzzle Skipped (T-10s)", LogRows());
        Assert.Equal("puzzleSkippedHex", player.Boxes()[0]);

        // With only 10 seconds left the skip button turns off, and a direct skipPuzzle call leaves
        // the puzzle unchanged.
        Game.clockDisplay.timeLeft = 10;
        Frames(2);
        Assert.False(scene.buttons["Skip Puzzle Button"].interactable);
        string second = Pid;
        Game.skipPuzzle();
        Frames(2);
        Assert.Equal(second, Pid);
    }

    [Fact]
    public void ClockAndTimeOut()
    {
        Do("play");
        // The clock shows m:ss.cc and is somewhere in 1:50 to 1:59 after the start.
        Assert.Matches(@"^1:5\d\.\d\d$", Game.clockDisplay.display.text);
        // Waiting 121 seconds runs past the full clock, so the game must time out exactly once.
        Do("wait 121");
        Assert.True(InState("ScoreScreen"));
        Assert.Equal("0:00.00", Game.clockDisplay.display.text);
        Assert.Single(Events("puzzle_timeout"));
        Assert.Empty(Events("puzzle_solved"));
    }

    [Fact]
    public void GameEndAndScoreScreen()
    {
        Do("play");
        string first = Pid;
        while (Pid == first) PlaySolverMove();
        Do("wait 121");
        Frames(1);
        int final = (int)(Game.scoreCard.puzzleCompleteScore + Game.scoreCard.correctMoveScore + Game.scoreCard.accuracyBonus + Game.scoreCard.moveSpeedScore + 500);
        Assert.Equal(500, Game.scoreCard.hintsLeftScore);
        Assert.Equal(final.ToString(), Game.scoreCard.FinialScoreText.text);
        // Format "000" pads the on-screen score to at least three digits.
        Assert.Equal(final.ToString("000"), TextOf("FinalScore"));
        Assert.Equal(final, PlayerPrefs.GetFloat("AllTimeBestScore"));
        Assert.Equal(1, PlayerPrefs.GetInt("NumberOfGamePlayed"));
        Assert.Equal(new Vector3(36, 0, -10).ToString(), scene.camera.transform.position.ToString());
        Assert.Equal(new[] { final.ToString() }, SkillzCrossPlatform.finalScores);

        // Exactly one result report must have reached the server; it lists both puzzles played.
        JsonElement report = JsonDocument.Parse(Assert.Single(Server.results)).RootElement;
        Assert.Equal(final.ToString(), report.GetProperty("final_score").GetString());
        Assert.Equal(2, report.GetProperty("puzzle_reports").GetArrayLength());

        // The camera stays at x 36 before each of the four presses. Afterwards it has moved back
        // to -36, and the score was still reported only once.
        for (int press = 1; press <= 4; press++)
        {
            Assert.Equal(new Vector3(36, 0, -10).ToString(), scene.camera.transform.position.ToString());
            Do("submit");
        }
        Assert.Equal("Submitting", TextOf("Submit Score", "Label"));
        Assert.Equal(new Vector3(-36, 0, -10).ToString(), scene.camera.transform.position.ToString());
        Assert.Single(SkillzCrossPlatform.finalScores);
    }

    [Fact]
    public void TimedTips()
    {
        Do("play");
        CPBTimeDelayHints tips = scene.tips.GetComponent<CPBTimeDelayHints>();
        Assert.False(tips.isVisible);
        // Tips appear after 4 seconds and change text at 14, 24 and 34 seconds.
        Do("wait 4");
        Assert.True(tips.isVisible);
        Assert.StartsWith("Tap to select a piece", tips.text.text);
        Do("wait 10");
        Assert.StartsWith("Not sure about which piece", tips.text.text);
        Do("wait 10");
        Assert.StartsWith("If this puzzle has you stumped", tips.text.text);
        Do("wait 10");
        Assert.StartsWith("Still having trouble", tips.text.text);
        PlaySolverMove();
        Assert.False(tips.isVisible);
    }

    [Fact]
    public void TutorialAndScreens()
    {
        Assert.Equal(new Vector3(-36, 0, -10).ToString(), scene.camera.transform.position.ToString());
        Do("tutorial");
        Assert.Equal(new Vector3(-36, -64, -10).ToString(), scene.camera.transform.position.ToString());
        Assert.Contains(FirebaseAnalytics.events, e => e.Key == "tutorial_viewed");
        CPBTutorialButton tutorial = GameObject.Find("Tutorial").GetComponent<CPBTutorialButton>();
        for (int page = 1; page <= 5; page++)
        {
            Do("next");
            Assert.Equal("TutorialPage" + page, tutorial.sprite.sprite.name);
        }
        // A sixth "next" after page 5 resets the page to 0 and returns the camera to the menu
        // position.
        Do("next");
        Assert.Equal(0, tutorial.page);
        Assert.Equal(new Vector3(-36, 0, -10).ToString(), scene.camera.transform.position.ToString());
        Do("play");
        Assert.Equal(new Vector3(0, 0, -10).ToString(), scene.camera.transform.position.ToString());
    }

    [Fact]
    public void PauseAndSkillzExit()
    {
        Do("play");
        string first = Pid;
        // With a match running, pausing logs one lost-focus event, and resuming moves on to a new
        // puzzle without aborting.
        Do("pause");
        Assert.Single(Events("app_lost_focus"));
        Do("resume");
        Assert.NotEqual(first, Pid);
        Assert.False(SkillzCrossPlatform.aborted);

        // After SkillzCrossPlatform.Clear the same pause and resume sets aborted.
        SkillzCrossPlatform.Clear();
        Do("pause", "resume");
        Assert.True(SkillzCrossPlatform.aborted);

        Do("exit");
        Assert.Equal(new Vector3(-36, 0, -10).ToString(), scene.camera.transform.position.ToString());
    }

    [Fact]
    public void AnalyticsCarryMatchContext()
    {
        int checks = FirebaseApp.dependencyChecks;
        // Rebuilding the scene must run the Firebase dependency check exactly once more.
        EngineLoop.UnloadScene();
        scene = GameScene.Build();
        player = new Session(scene, Frame);
        Frames(1);
        Assert.Equal(checks + 1, FirebaseApp.dependencyChecks);

        Do("play");
        PlaySolverMove();
        string context = "skillzID=4242,matchID=" + SkillzCrossPlatform.currentMatch.ID + ",match_name=Blitz Match,dificulty=1,puzzleID=";
        Assert.StartsWith(context, Events("puzzle_start")[0]);
        // The puzzleID is cut from the start event, so the correct_move event must carry the same
        // context and the same puzzle.
        Assert.StartsWith(context + Events("puzzle_start")[0].Split("puzzleID=")[1].Split(',')[0] + ",event_type=correct_move", Events("correct_move")[0]);
    }

    [Fact]
    public void PuzzleReportToDatabase()
    {
        CPBFireBaseDatabase db = Singleton<CPBFireBaseDatabase>.Instance;
        // OLDinit runs before savePuzzleReport. The report is then stored as JSON under the key
        // puzzle_report/puzzle_1006.
        db.OLDinit();
        db.savePuzzleReport("1006", true, false, 2, 3.5f, 300, 1);
        JsonElement saved = JsonDocument.Parse(FirebaseDatabase.DefaultInstance.values["puzzle_report/puzzle_1006"]).RootElement;
        Assert.Equal("1006", saved.GetProperty("PID").GetString());
        Assert.Equal(2, saved.GetProperty("wrong_moves").GetSingle());
        Assert.Equal(300, saved.GetProperty("score_delta").GetSingle());
    }

    [Fact]
    public void DebugLoaders()
    {
        Do("debug puzzle");
        Assert.Equal("67637", Pid);
        // The debug puzzle starts with a clock showing 8:5x.
        Assert.StartsWith("8:5", Game.clockDisplay.display.text);
        Do("debug handcrafted");
        Assert.Equal("Hand Crafted", Pid);
        Do("debug sets");
        // The puzzle set list arrives asynchronously, so frames run until no network call is
        // outstanding.
        PlayUntil(() => !Singleton<CPBNetwork>.Instance.isMakingNetworkCall);
        Assert.Contains("/api/v1/puzzlesets/?format=json", Server.requests);
    }

    [Fact]
    public void Sounds()
    {
        DebugPuzzle("1008");
        Do("tap d2", "tap d7");
        // A wrong move plays badMove at volume 0.5.
        Assert.True(Game.SFX.badMove.isPlaying);
        Assert.Equal(0.5f, Game.SFX.badMove.volume);
        // After switching to the editor platform, the good move is checked for volumes 0.1 and
        // 0.8.
        Application.platform = RuntimePlatform.WindowsEditor;
        Do("tap d8");
        Assert.Equal(0.1f, Game.SFX.goodMove.volume);
        Assert.Equal(0.8f, Game.SFX.move.volume);
    }
}
