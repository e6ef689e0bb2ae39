/*
 * Exercises the rules on a loaded game: legal moves, pins and castling; the PGN move tree with its
 * alternatives; the combo multiplier and scoring; clock text; bests kept in PlayerPrefs across
 * days and scene rebuilds; the JSON match report; the server calls; and a hinted play-through of
 * every served puzzle.
 */
using System.Globalization;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

/// <summary>The rules the jobs rest on: moves, the PGN tree, scoring, the clock, bests, reports.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Loads the position with a throwaway PGN and can flag one piece as the last mover, which en
    /// passant depends on. The destinations are sorted so the asserts don't depend on the order
    /// moves are generated in.
    /// </summary>
    string[] MovesOf(string fen, string square, string movedLast = null)
    {
        LoadPuzzle(fen, "1. a3 *");
        if (movedLast != null) Board.tiles[movedLast].piece.didMoveLast = true;
        return Legal(Board.tiles[square].piece).OrderBy(id => id).ToArray();
    }

    [Fact]
    public void MoveGenerationForEachPieceKind()
    {
        // Rook on the edge: stops on a capture and before its own piece.
        Assert.Equal(new[] { "A2", "A3", "A4", "B1", "C1" }, MovesOf("4k3/8/8/8/p7/8/8/R2PK3 w - - 0 1", "A1"));
        Assert.Equal(new[] { "B3", "C2" }, MovesOf("4k3/8/8/8/8/8/2p5/N3K3 w - - 0 1", "A1"));
        Assert.Equal(new[] { "A1", "A3", "C1", "C3" }, MovesOf("4k3/8/8/8/8/2p5/1B6/4K3 w - - 0 1", "B2"));
        // The queen on A1 goes up the whole file and along the rank to its king, and its own pawn
        // blocks the diagonal.
        Assert.Equal(new[] { "A2", "A3", "A4", "A5", "A6", "A7", "A8", "B1", "C1", "D1" }, MovesOf("4k3/8/8/8/8/8/1P6/Q3K3 w - - 0 1", "A1"));
        // Pawn: a blocked double step, a capture; en passant only beside the pawn that moved last.
        Assert.Equal(new[] { "D3", "E3" }, MovesOf("4k3/8/8/8/4p3/3n4/4P3/4K3 w - - 0 1", "E2"));
        Assert.Equal(new[] { "E3", "E4" }, MovesOf("4k3/8/8/8/8/8/4P3/4K3 w - - 0 1", "E2"));
        // The black pawn beside E4 only gets its push until E4 is flagged as the last mover, which
        // adds the en passant square E3.
        Assert.Equal(new[] { "D3" }, MovesOf("4k3/8/8/8/3pP3/8/8/4K3 b - - 0 1", "D4"));
        Assert.Equal(new[] { "D3", "E3" }, MovesOf("4k3/8/8/8/3pP3/8/8/4K3 b - - 0 1", "D4", "E4"));
        Assert.Equal(new[] { "D6", "E6" }, MovesOf("4k3/8/8/3pP3/8/8/8/4K3 w - - 0 1", "E5", "D5"));
        Assert.Equal(new[] { "E6" }, MovesOf("4k3/8/8/3nP3/8/8/8/4K3 w - - 0 1", "E5", "D5"));
        // Castling: the king lands on G or C, never on its rook, and both sides are offered.
        Assert.Equal(new[] { "D1", "D2", "E2", "F1", "F2", "G1" }, MovesOf("4k3/8/8/8/8/8/8/4K2R w K - 0 1", "E1"));
        Assert.Equal(new[] { "C1", "D1", "D2", "E2", "F1", "F2", "G1" }, MovesOf("4k3/8/8/8/8/8/8/R3K2R w KQ - 0 1", "E1"));
        Assert.Equal(new[] { "C8", "D7", "D8", "E7", "F7", "F8", "G8" }, MovesOf("r3k2r/8/8/8/8/8/8/4K3 b kq - 0 1", "E8"));
        // A rook pinned to its king keeps only the squares on the pinning line.
        Assert.Equal(new[] { "E3", "E4", "E5", "E6", "E7", "E8" }, MovesOf("4r2k/8/8/8/8/8/4R3/4K3 w - - 0 1", "E2"));
        // For a diagonal pin, the bishop keeps only the squares toward the pinning bishop,
        // including its capture.
        Assert.Equal(new[] { "A5", "B4", "C3" }, MovesOf("7k/8/8/b7/8/8/3B4/4K3 w - - 0 1", "D2"));

        // The border has two labels for each file and each rank, one on each side of the board.
        string[] labels = Board.boarder.GetComponentsInChildren<CPBBoarder>().Select(b => b.label).OrderBy(l => l).ToArray();
        Assert.Equal("1122334455667788AABBCCDDEEFFGGHH", string.Concat(labels));
    }

    /// <summary>
    /// Follows the first child at every step, which gives the main line without alternatives and
    /// leaves out the root.
    /// </summary>
    static CPBMoveList[] Line(CPBPuzzle puzzle)
    {
        List<CPBMoveList> line = new List<CPBMoveList>();
        for (CPBMoveList m = puzzle.currentMove; m.children.Count > 0; m = m.children[0]) line.Add(m.children[0]);
        return line.ToArray();
    }

    /// <summary>
    /// Builds the JSON the server would send: the FEN repeated in a PGN header, a blank line, then
    /// the moves.
    /// </summary>
    static CPBPuzzle Parse(string fen, string moves, string plycount = "1")
    {
        return new CPBPuzzle(new CPBPuzzleJSON { id = "p", fen = fen, plycount = plycount, pgn = "[FEN \"" + fen + "\"]\n\n" + moves });
    }

    [Fact]
    public void PgnMoveTree()
    {
        // Move numbers carry into turnCount, starting here at 9, and a file letter after the piece
        // is kept as originColOrRow.
        CPBMoveList[] line = Line(Parse("4k3/8/8/8/8/8/8/4K3 w - - 0 1", "9. Nbd7 Kh8 10. R1e2 Kg8 11. exd5 Kh8 12. e8=Q+ Kg8 13. Qxf7# *", "9"));
        Assert.Equal(('N', 'B', "D7", 9, false), (line[0].pieceCode, line[0].originColOrRow, line[0].destID, line[0].turnCount, line[0].isBlack));
        Assert.Equal(('K', "H8", true), (line[1].pieceCode, line[1].destID, line[1].isBlack));
        Assert.Equal(('R', '1', "E2", 10), (line[2].pieceCode, line[2].originColOrRow, line[2].destID, line[2].turnCount));
        // Pawn moves are coded 'p', and a capture such as exd5 keeps its origin file 'E'.
        Assert.Equal(('p', 'E', "D5"), (line[4].pieceCode, line[4].originColOrRow, line[4].destID));
        Assert.Equal(('p', 'Q', "E8"), (line[6].pieceCode, line[6].charPawnChangeCode, line[6].destID));
        // '0' marks a move with no disambiguation. The final mate ends the puzzle, while the
        // earlier checking promotion does not.
        Assert.Equal(('Q', '0', "F7", 13), (line[8].pieceCode, line[8].originColOrRow, line[8].destID, line[8].turnCount));
        Assert.True(line[8].isPuzzleEnd);
        Assert.False(line[6].isPuzzleEnd);

        // A line can start with black ('1...'), and castling is stored as a king move to C8 or G8.
        line = Line(Parse("r3k2r/8/8/8/8/8/8/4K2R b kq - 0 1", "1... O-O-O 2. Kf1 O-O *", "3"));
        Assert.Equal((true, true, 'K', "C8", '0'), (line[0].isCastle, line[0].isQueenSide, line[0].pieceCode, line[0].destID, line[0].originColOrRow));
        Assert.Equal((true, false, 'K', "G8"), (line[2].isCastle, line[2].isQueenSide, line[2].pieceCode, line[2].destID));
        Assert.True(line[2].isPuzzleEnd);
        Assert.Equal("G1", Line(Parse("4k3/8/8/8/8/8/8/4K2R w K - 0 1", "1. O-O# *"))[0].destID);

        // Alternatives of the solving side, on the first move and on a later one, and of the reply.
        CPBPuzzle first = Parse("6k1/5ppp/8/8/8/8/5PPP/R3R1K1 w - - 0 1", "1. Ra8# (1. Re8#) *");
        // A parenthesised alternative becomes a sibling of the main move under the same parent.
        Assert.Equal(new[] { "Ra8#", "Re8#" }, first.currentMove.children.Select(c => c.originalCode));
        CPBPuzzle later = Parse("8/5KPk/8/8/5N2/8/8/8 w - - 0 1", "1. g8=Q+ Kh6 2. Qg6# ( 2. Qg7# ) *", "3");
        Assert.Equal(new[] { "Qg6#", "Qg7#" }, Line(later)[1].children.Select(c => c.originalCode));
        Assert.All(Line(later)[1].children, c => Assert.True(c.isPuzzleEnd));
        // The reply can have alternatives too: the '(1... Kf8 2. Qf7#)' branch sits beside Kh8 and
        // carries its own continuation as White's turn 2.
        CPBMoveList[] reply = Line(Parse("4r1k1/5Npp/8/8/2Q5/8/8/6K1 w - - 0 1", "1. Nh6+ Kh8 (1... Kf8 2. Qf7#) 2. Qg8+ (2. Nf7+) Rxg8 3. Nf7# *", "5"));
        Assert.Equal(new[] { "Kh8", "Kf8" }, reply[0].children.Select(c => c.originalCode));
        Assert.Equal(new[] { "Qg8+", "Nf7+" }, reply[1].children.Select(c => c.originalCode));
        CPBMoveList kf8 = reply[0].children[1];
        Assert.Equal((true, "Qf7#", false, 2), (kf8.isBlack, kf8.children[0].originalCode, kf8.children[0].isBlack, kf8.children[0].turnCount));
    }

    [Fact]
    public void Scoring()
    {
        CPBComboManager combo = Game.comboManager;
        int[] tiers = new int[10];
        // The multiplier is read before each correct move. It reaches 2 after two in a row, 3
        // after five and 4 after eight.
        for (int i = 0; i < 10; i++) { tiers[i] = combo.multiplier; combo.correctMove(); }
        Assert.Equal(new[] { 1, 1, 2, 2, 2, 3, 3, 3, 4, 4 }, tiers);
        int[] drops = new int[4];
        // Each wrong move drops one tier, and the multiplier stops at 1.
        for (int i = 0; i < 4; i++) { combo.wrongMove(); drops[i] = combo.multiplier; }
        Assert.Equal(new[] { 3, 2, 1, 1 }, drops);
        // After seven correct moves and one wrong one, two more correct moves leave the multiplier
        // at 2, and the next wrong move brings it to 1.
        for (int i = 0; i < 7; i++) combo.correctMove();
        combo.wrongMove();
        combo.correctMove(); combo.correctMove();
        int afterSeven = combo.multiplier;
        combo.wrongMove();
        Assert.Equal((2, 1), (afterSeven, combo.multiplier));

        LoadPuzzle("6k1/5ppp/8/8/8/8/5PPP/R5K1 w - - 0 1", "1. Ra8# *");
        // lastValidMoveTime is set back to fake the elapsed time: 10 seconds earns 100 plus a 140
        // time bonus, while 40 seconds earns no bonus.
        Game.lastValidMoveTime = Time.time - 10;
        Game.reportValidMove();
        Assert.Equal(100 + 140, Game.lastMoveScoreDelta);
        Game.lastValidMoveTime = Time.time - 40;
        Game.reportValidMove();
        Assert.Equal(100, Game.lastMoveScoreDelta);
        // A shown hint halves the move's points, so (200 + 140) / 2 = 170, and the three moves sum
        // to 510.
        Game.hasShownHint = true;
        Game.lastValidMoveTime = Time.time - 10;
        Game.reportValidMove();
        Assert.Equal((200 + 140) / 2, Game.lastMoveScoreDelta);
        Assert.Equal(240 + 100 + 170, Game.currentScore);

        // A wrong move with 10 points banked leaves 0 and records -10 on the score card.
        Game.currentScore = 10;
        Game.reportInvalidMove();
        Assert.Equal(0, Game.currentScore);
        Assert.Equal(-10, Game.scoreCard.wrongMovesScore);

        // Each unused hint adds 100 at game end, so 3 hints give 300.
        Game.hintsLeft = 3;
        Game.reportGameEnd();
        Assert.Equal(300, Game.currentScore);
        Assert.Equal(300, Game.scoreCard.hintsLeftScore);
    }

    [Fact]
    public void ClockText()
    {
        CPBClockDisplay clock = Game.clockDisplay;
        // The text is minutes:seconds.hundredths. Setting -3 shows zeros and stores 0, so timeLeft
        // itself is clamped.
        foreach ((double time, string text) in new[] { (75.5, "1:15.50"), (125.0, "2:05.00"), (9.25, "0:09.25"), (-3.0, "0:00.00") })
        {
            clock.timeLeft = time;
            Assert.Equal(text, clock.display.text);
        }
        Assert.Equal(0, clock.timeLeft);
    }

    [Fact]
    public void BestScoresAcrossDaysAndGames()
    {
        // Dates are short-date strings. Today's best is dated yesterday, so it must not carry
        // over, and slot 3's 5000 is eight days old, which puts it outside the week.
        string Day(int daysAgo) => DateTime.Today.AddDays(-daysAgo).ToString("d");
        PlayerPrefs.SetString("TodaysBestString", Day(1));
        PlayerPrefs.SetFloat("TodaysBestScore", 900);
        PlayerPrefs.SetFloat("DateScore-1", 900);
        PlayerPrefs.SetString("DateString-3", Day(8));
        PlayerPrefs.SetFloat("DateScore-3", 5000);
        PlayerPrefs.SetFloat("AllTimeBestScore", 1500);
        CPBScoreCard card = Game.scoreCard;

        // The first score of the day becomes today's best and goes into slot 0, while the week
        // still shows yesterday's 900.
        card.updateBestScores(300);
        Assert.Equal(("300", "900", "1500"), (card.TodaysBestText.text, card.ThisWeeksBestText.text, card.AllTimeBestText.text));
        Assert.Equal(300f, PlayerPrefs.GetFloat("DateScore-0"));
        card.updateBestScores(200);
        Assert.Equal("300", card.TodaysBestText.text);
        // 1000 raises today's and the week's best and stamps slot 0 with today's date. 1500 stays
        // the all-time best.
        card.updateBestScores(1000);
        Assert.Equal(("1000", "1000", "1500"), (card.TodaysBestText.text, card.ThisWeeksBestText.text, card.AllTimeBestText.text));
        Assert.Equal((Day(0), 1000f), (PlayerPrefs.GetString("DateString-0"), PlayerPrefs.GetFloat("DateScore-0")));

        // Rebuilding the scene reloads the bests from PlayerPrefs, so they carry over into a new
        // game.
        EngineLoop.UnloadScene();
        scene = GameScene.Build();
        Frames(1);
        Assert.Equal(("1000", "1500"), (Game.scoreCard.TodaysBestText.text, Game.scoreCard.AllTimeBestText.text));
        Game.scoreCard.updateBestScores(1600);
        Assert.Equal("1600", Game.scoreCard.AllTimeBestText.text);
    }

    [Fact]
    public void MatchReportIsValidJsonWithOneEntryPerPuzzle()
    {
        CPBAnalytics analytics = Singleton<CPBAnalytics>.Instance;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        analytics.newMatchStarted();
        analytics.puzzleID = "1006";
        analytics.puzzleReport(true, false, 1, 2.5f, 300, 0, "3");
        analytics.puzzleID = "1004";
        analytics.puzzleReport(false, true, 0, 1.5f, 0, 1, "1");
        // Each match report carries the puzzle reports gathered since the previous one, in order,
        // which is why the second report's list is empty.
        analytics.matchReport("400", "150", "0", "100", "-20", "300", "930");
        analytics.matchReport("0", "0", "0", "0", "0", "0", "0");
        Frames(1);

        JsonElement[] reports = Server.results.Select(r => JsonDocument.Parse(r).RootElement).ToArray();
        Assert.Equal(2, reports.Length);
        JsonElement[] entries = reports[0].GetProperty("puzzle_reports").EnumerateArray().ToArray();
        Assert.Equal(new[] { "1006", "1004" }, entries.Select(e => e.GetProperty("PID").GetString()));
        Assert.Equal("True", entries[1].GetProperty("did_skip").GetString());
        Assert.Equal("930", reports[0].GetProperty("final_score").GetString());
        Assert.Equal(0, reports[1].GetProperty("puzzle_reports").GetArrayLength());
    }

    [Fact]
    public void NetworkDeliversSetsAndReportsUnknownPuzzles()
    {
        CPBPuzzleSetJSON set = null;
        UnityWebRequest failed = null;
        // Set "77" reaches the success callback with ten puzzles, and each one parses into a tree
        // with a first move.
        Singleton<CPBNetwork>.Instance.getPuzzleSet("77", s => set = s, e => failed = e);
        Frames(1);
        Assert.Null(failed);
        Assert.Equal(10, set.puzzles.Count);
        Assert.All(set.puzzles, p => Assert.NotNull(new CPBPuzzle(p).currentMove.children[0].destID));

        bool found = false;
        // An unknown id reaches only the error callback, with a failure that is not a network
        // error.
        Singleton<CPBNetwork>.Instance.getPuzzle("404404", p => found = true, e => failed = e);
        Frames(1);
        Assert.False(found);
        Assert.False(failed.isNetworkError);
    }

    [Fact]
    public void EveryServedPuzzlePlaysThroughToItsEnd()
    {
        // The ids come from puzzles.json beside the test binaries, and at least 12 must be
        // present.
        string[] ids = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "puzzles.json"))).RootElement
            .EnumerateArray().Select(p => p.GetProperty("id").GetString()).ToArray();
        Assert.True(ids.Length >= 12);
        foreach (string id in ids)
        {
            Game.debugPuzzleID = id;
            Do("debug puzzle");
            Game.hintsLeft = 9;
            for (int move = 0; move < 3 && !InState("ScoreScreen"); move++)
            {
                Do("hint");
                PlaySolverMove();
            }
            Assert.True(InState("ScoreScreen"), id);
            // Each puzzle must finish with the full +400 and no wrong-move rows in the log.
            Assert.Equal(new[] { "Puzzle Finished +400" }, LogRows().Where(r => r.StartsWith("Puzzle Finished") || r.StartsWith("Wrong")));
        }
    }
}
