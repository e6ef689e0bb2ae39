using System.Net;
using System.Net.Sockets;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene Host builds, frames stepped by a fixed step, the puzzle server stand-in on a free
/// loopback port, PlayerPrefs in a file of the test's own, and the stand-ins' records cleared.
/// </summary>
public class GameTest : IDisposable
{
    public const float Step = 1f / 30;
    public static readonly PuzzleServer Server = new PuzzleServer(FreePort());
    public GameScene scene;
    public Session player;

    public GameTest()
    {
        EngineLoop.UnloadScene();
        Application.platform = RuntimePlatform.LinuxPlayer;
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "cpb-test-prefs-" + Guid.NewGuid().ToString("N") + ".json");
        CPBSettings.Instance.serverRootURL = "http://127.0.0.1:" + Server.port + "/api/v1/";
        SkillzCrossPlatform.Clear();
        SkillzCrossPlatform.gameParams.Clear();
        SkillzCrossPlatform.difficulty = 1;
        FirebaseAnalytics.events.Clear();
        lock (Server.results) Server.results.Clear();
        lock (Server.requests) Server.requests.Clear();
        scene = GameScene.Build();
        player = new Session(scene, Frame);
        Frames(1);
    }

    /// <summary>One frame of a fixed step, after the requests out have been answered.</summary>
    public static void Frame()
    {
        Settle();
        EngineLoop.RunFrame(Step);
    }

    /// <summary>Runs frames that take no game time until the requests out have been answered.</summary>
    static void Settle()
    {
        for (int i = 0; i < 5000 && Singleton<CPBNetwork>.Instance.isMakingNetworkCall; i++)
        {
            Thread.Sleep(1);
            EngineLoop.RunFrame(0);
        }
    }

    public static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public void Dispose()
    {
        // A report still on its way would reach the next test's cleared records.
        Settle();
        EngineLoop.UnloadScene();
        PlayerPrefs.DeleteAll();
    }

    public CPBGameManager Game { get { return Singleton<CPBGameManager>.Instance; } }
    public CPBBoard Board { get { return Game.board; } }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++) Frame();
    }

    public void Do(params string[] commands)
    {
        foreach (string c in commands) player.Execute(c);
    }

    public bool InState(string name) { return scene.gameAnimator.GetCurrentAnimatorStateInfo(0).IsName(name); }

    /// <summary>Runs frames until done, at most maxFrames.</summary>
    public void PlayUntil(Func<bool> done, int maxFrames = 600)
    {
        for (int i = 0; i < maxFrames && !done(); i++) Frames(1);
    }

    public string[] Events(string eventType)
    {
        return FirebaseAnalytics.events
            .Where(e => e.Value.Any(p => p.Name == "event_type" && (string)p.Value == eventType))
            .Select(e => string.Join(",", e.Value.Select(p => p.Name + "=" + p.Value))).ToArray();
    }

    public string[] LogRows() { return player.LogRows(); }

    public string[] Marked()
    {
        return Board.tiles.Values.Where(t => t.isPosibleMove).Select(t => t.id).OrderBy(id => id).ToArray();
    }

    /// <summary>Loads a position as the current puzzle through the debug loader's path.</summary>
    public void LoadPuzzle(string fen, string moves, string plycount = "1")
    {
        Game.debugHandCraftedPuzzles();
        PlayUntil(() => InState("Idle"));
        Board.puzzle = new CPBPuzzle(new CPBPuzzleJSON { id = "t", fen = fen, plycount = plycount, pgn = "[FEN \"" + fen + "\"]\n\n" + moves });
    }

    /// <summary>Plays the first line of the puzzle's tree by taps, as a player finds it.</summary>
    public void PlaySolverMove()
    {
        CPBMoveList move = Board.puzzle.currentMove.children[0];
        CPBPiece piece = Board.pieces.First(p => p.isBlack == Game.toMoveIcon.isBlack &&
            p.kind == CPBDefaults.syntaxChange[move.isCastle ? 'K' : move.pieceCode] &&
            (move.originColOrRow == '0' || p.tile.id.IndexOf(move.originColOrRow) >= 0) &&
            Legal(p).Contains(move.destID));
        Do("tap " + piece.tile.id, "tap " + move.destID);
        if (move.charPawnChangeCode != '!') Do("promote " + move.charPawnChangeCode);
    }

    public string[] Legal(CPBPiece piece)
    {
        piece.AIisLookingAt = true;
        string[] moves = piece.calculatePosibleMoves(Board);
        piece.AIisLookingAt = false;
        return moves;
    }

    public static string TextOf(string objectName, string child = null)
    {
        GameObject go = GameObject.Find(objectName);
        return child == null ? go.GetComponent<Text>().text : Session.Text(go, child);
    }
}
