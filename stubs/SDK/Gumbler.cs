// Stand-in for the Gumbler cash-game SDK: enabled and installed; startOrInstallGumbler hands one local match (raised
// through openMatchEvent and returned by getMatch) with one replay, which a replay report hands back the same way;
// every call and match report is logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GumblerReplaySettings
{
    readonly int replays;
    public GumblerReplaySettings(int replays) { this.replays = replays; }
    public int getNumReplaysAfforded() { return replays; }
    public string getFormattedCurrentStake() { return "$0.00"; }
}

public class GumblerMatch
{
    internal int replaysLeft = 1;
    public string getMatchId() { return "local-match-1"; }
    public GumblerReplaySettings getReplaySettings() { return new GumblerReplaySettings(replaysLeft); }
    public bool getReplayable() { return replaysLeft > 0; }
    public override string ToString() { return "GumblerMatch " + getMatchId() + " replays left " + replaysLeft; }
}

public class GumblerMatchResult
{
}

public static class GumblerEventLogger
{
    public const string GUMBLER_EVENT_INSTALL_MIDDLE_PAGE = "install_middle_page";

    public static void sendEvent(string name)
    {
        Debug.Log("GumblerEventLogger.sendEvent " + name);
    }
}

public static class Gumbler
{
    static GumblerMatch match;

    public static event Action<bool> isGumblerEnabledEvent;
    public static event Action<GumblerMatch> openMatchEvent;
    public static event Action<long> updateBadgeNumberEvent;
    public static event Action<Dictionary<string, string>> customQueryEvent;

    public static void Create()
    {
        Debug.Log("Gumbler.Create");
        if (isGumblerEnabledEvent != null) isGumblerEnabledEvent(true);
    }

    public static bool isGumblerEnabled() { return true; }
    public static bool hasGumblerInstalled() { return true; }
    public static bool isUpToDateVersionOfGumbler() { return true; }
    public static bool isGumblerGame() { return match != null; }
    public static GumblerMatch getMatch() { return match; }
    public static bool hasOldMatchResult() { return false; }
    public static GumblerMatchResult getOldMatchResult() { return null; }
    public static string getGumblerUnitySDKVersion() { return "stand-in"; }
    public static string getGumblerSDKVersion() { return "stand-in"; }
    public static long getBadgeNumber() { return 0; }

    public static void startOrInstallGumbler(Dictionary<string, string> data)
    {
        Debug.Log("Gumbler.startOrInstallGumbler " + MiniJSON.Json.Serialize(data));
        match = new GumblerMatch();
        if (openMatchEvent != null) openMatchEvent(match);
    }

    public static void installGumbler() { Debug.Log("Gumbler.installGumbler"); }
    public static void createChallenge() { Debug.Log("Gumbler.createChallenge"); }
    public static void preloadWebApp() { Debug.Log("Gumbler.preloadWebApp"); }
    public static void reportOldMatchResult() { Debug.Log("Gumbler.reportOldMatchResult"); }

    public static void clearMatch()
    {
        Debug.Log("Gumbler.clearMatch");
        match = null;
    }

    public static void customQuery(Dictionary<string, string> query)
    {
        Debug.Log("Gumbler.customQuery " + MiniJSON.Json.Serialize(query));
        if (customQueryEvent != null) customQueryEvent(new Dictionary<string, string>(query));
    }

    public static void reportMatchResult(int score, string scoreText) { Report("reportMatchResult " + score + " " + scoreText, false); }
    public static void reportMatchResultAutoLoss(string reason) { Report("reportMatchResultAutoLoss " + reason, false); }
    public static void reportOngoingMatchResult(int score, string scoreText, string state) { Debug.Log("Gumbler.reportOngoingMatchResult " + score + " " + scoreText + " " + state); }
    public static void reportMatchResultAndReplay(int score, string scoreText) { Report("reportMatchResultAndReplay " + score + " " + scoreText, true); }
    public static void reportMatchResultAutoLossAndReplay(string reason) { Report("reportMatchResultAutoLossAndReplay " + reason, true); }
    public static void reportMatchResultJson(Dictionary<string, string> result) { Report("reportMatchResultJson " + MiniJSON.Json.Serialize(result), false); }
    public static void reportOngoingMatchResultJson(Dictionary<string, string> result) { Debug.Log("Gumbler.reportOngoingMatchResultJson " + MiniJSON.Json.Serialize(result)); }
    public static void reportMatchResultJsonAndReplay(Dictionary<string, string> result) { Report("reportMatchResultJsonAndReplay " + MiniJSON.Json.Serialize(result), true); }

    // A replay report uses up one replay and hands the match back; any other final report closes it.
    static void Report(string text, bool replay)
    {
        Debug.Log("Gumbler." + text + " (match " + (match == null ? "none" : match.getMatchId()) + ")");
        if (match == null) return;
        if (replay && match.replaysLeft > 0)
        {
            match.replaysLeft--;
            if (openMatchEvent != null) openMatchEvent(match);
        }
        else match = null;
    }
}
