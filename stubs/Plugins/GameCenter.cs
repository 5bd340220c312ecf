// Stands in for the Game Center plug-in (GameCenterBinding, GameCenterManager): unavailable and signed out until a
// test sets isAvailable / isAuthenticated; a report succeeds only when both are set, and raises the matching event.
using System;
using System.Collections.Generic;

public enum GameCenterLeaderboardTimeScope { Today, Week, AllTime }

public static class GameCenterManager
{
    public static event Action<string> reportAchievementFinished;
    public static event Action<string> reportAchievementFailed;
    public static event Action<string> reportScoreFinished;
    public static event Action<string> reportScoreFailed;

    internal static void AchievementReport(bool ok, string id)
    {
        if (ok) reportAchievementFinished?.Invoke(id); else reportAchievementFailed?.Invoke("Player is not signed in to Game Center");
    }

    internal static void ScoreReport(bool ok, string leaderboardId)
    {
        if (ok) reportScoreFinished?.Invoke(leaderboardId); else reportScoreFailed?.Invoke("Player is not signed in to Game Center");
    }
}

public static class GameCenterBinding
{
    public static bool isAvailable;
    public static bool isAuthenticated;
    /// <summary>What reached Game Center, and what the player was shown.</summary>
    public static readonly List<string> reportedAchievements = new List<string>();
    public static readonly List<KeyValuePair<string, long>> reportedScores = new List<KeyValuePair<string, long>>();
    public static int authenticateRequests, achievementsShown, leaderboardsShown;

    public static bool isGameCenterAvailable() { return isAvailable; }
    public static bool isPlayerAuthenticated() { return isAvailable && isAuthenticated; }
    /// <summary>
    /// Unlike Game Center, which starts sign-in here, this stub only counts the request; the player
    /// counts as signed in only once a test sets isAvailable and isAuthenticated.
    /// </summary>
    public static void authenticateLocalPlayer() { authenticateRequests++; }
    /// <summary>
    /// No Game Center view opens here or below; each call is only counted.
    /// </summary>
    public static void showAchievements() { achievementsShown++; }
    public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope timeScope) { leaderboardsShown++; }

    public static void reportAchievement(string identifier, float percentComplete)
    {
        bool ok = isPlayerAuthenticated();
        if (ok) reportedAchievements.Add(identifier);
        GameCenterManager.AchievementReport(ok, identifier);
    }

    public static void reportScore(long score, string leaderboardId)
    {
        bool ok = isPlayerAuthenticated();
        if (ok) reportedScores.Add(new KeyValuePair<string, long>(leaderboardId, score));
        GameCenterManager.ScoreReport(ok, leaderboardId);
    }
}
