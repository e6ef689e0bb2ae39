using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// Plays Unity's part: builds the scene, runs frames by wall-clock time (30 a second) and
/// executes the commands typed on standard input on the frame loop.
/// Arguments: [--port N] (default 8765) [--no-server] [--editor].
/// </summary>
public static class Program
{
    static readonly Stopwatch clock = Stopwatch.StartNew();
    static double lastFrame;

    public static void Main(string[] args)
    {
        int port = 8765;
        int portAt = Array.IndexOf(args, "--port");
        if (portAt >= 0) port = int.Parse(args[portAt + 1]);
        if (Array.IndexOf(args, "--editor") >= 0) Application.platform = RuntimePlatform.WindowsEditor;
        PuzzleServer server = Array.IndexOf(args, "--no-server") >= 0 ? null : new PuzzleServer(port);
        CPBSettings.Instance.serverRootURL = "http://127.0.0.1:" + port + "/api/v1/";

        Session session = new Session(GameScene.Build(), WallClockFrame);
        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        WallClockFrame();
        Console.WriteLine(Session.Help);
        Console.Write(session.Screen());
        while (!lines.IsCompleted && !Application.quitRequested)
        {
            if (!lines.TryTake(out string command, (int)(Session.FrameTime * 1000)))
            {
                WallClockFrame();
                continue;
            }
            Console.WriteLine("> " + command);
            if (!session.Execute(command)) break;
            Console.Write(session.Screen());
        }
        server?.Dispose();
    }

    /// <summary>
    /// Runs one frame of 1/30 s when its time on the wall clock has come, so game time keeps pace
    /// with the wall clock; frames more than a quarter second late are dropped.
    /// </summary>
    static void WallClockFrame()
    {
        double now = clock.Elapsed.TotalSeconds;
        if (now - lastFrame > 0.25) lastFrame = now - Session.FrameTime;
        double wait = lastFrame + Session.FrameTime - now;
        if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
        EngineLoop.RunFrame(Session.FrameTime);
        lastFrame += Session.FrameTime;
    }
}
