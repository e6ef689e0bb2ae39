// Stand-in for the Skillz SDK: LaunchSkillz hands the delegate a match at once; scores and
// aborts are kept and logged. Not the Skillz service; nothing is sent anywhere.
using System.Collections.Generic;
using SkillzSDK;
using UnityEngine;

namespace SkillzSDK
{
    public class Match
    {
        public long ID;
        public string Name;
        public int SkillzDifficulty;
        public Dictionary<string, string> GameParams = new Dictionary<string, string>();
    }

    public class Player
    {
        public long ID;
    }

    public interface SkillzMatchDelegate
    {
        void OnMatchWillBegin(Match matchInfo);
        void OnSkillzWillExit();
    }
}

public static class SkillzCrossPlatform
{
    static long nextMatchID = 1327902721;
    static SkillzMatchDelegate launched;

    /// <summary>What the next launched match carries; set by a test or Host.</summary>
    public static int difficulty = 1;
    public static Dictionary<string, string> gameParams = new Dictionary<string, string>();
    public static float sfxVolume = 0.5f;
    public static Player player = new Player { ID = 4242 };

    public static Match currentMatch { get; private set; }
    public static bool matchInProgress { get; private set; }
    public static bool aborted { get; private set; }
    public static List<string> currentScores = new List<string>();
    public static List<string> finalScores = new List<string>();

    public static void LaunchSkillz(SkillzMatchDelegate matchDelegate)
    {
        launched = matchDelegate;
        currentMatch = new Match
        {
            ID = nextMatchID++,
            Name = "Blitz Match",
            SkillzDifficulty = difficulty,
            GameParams = new Dictionary<string, string>(gameParams)
        };
        matchInProgress = true;
        aborted = false;
        Random.Seed((int)currentMatch.ID);
        Debug.Log("Skillz: match " + currentMatch.ID + " begins");
        matchDelegate.OnMatchWillBegin(currentMatch);
    }

    /// <summary>The player leaves Skillz: the delegate hears it and the delegate object gets skillzWillExit.</summary>
    public static void ExitSkillz()
    {
        launched?.OnSkillzWillExit();
        GameObject.Find("SkillzDelegate")?.SendMessage("skillzWillExit");
    }

    public static bool IsMatchInProgress() { return matchInProgress; }

    public static void AbortMatch()
    {
        Debug.Log("Skillz: match aborted");
        matchInProgress = false;
        aborted = true;
    }

    public static void UpdatePlayersCurrentScore(string score)
    {
        Debug.Log("Skillz: current score " + score);
        currentScores.Add(score);
    }

    public static void ReportFinalScore(string score)
    {
        Debug.Log("Skillz: final score " + score);
        finalScores.Add(score);
        matchInProgress = false;
    }

    public static Player GetPlayer() { return player; }
    public static long GetCurrentPlayerId() { return player.ID; }
    public static float getSFXVolume() { return sfxVolume; }

    /// <summary>Resets what a match left behind.</summary>
    public static void Clear()
    {
        currentMatch = null;
        matchInProgress = false;
        aborted = false;
        launched = null;
        currentScores.Clear();
        finalScores.Clear();
    }

    /// <summary>Skillz's random numbers, seeded by the match.</summary>
    public static class Random
    {
        static System.Random random = new System.Random(1);
        internal static void Seed(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return random.Next(min, max); }
    }
}
