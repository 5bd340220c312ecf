// Stands in for the OpenFeint plug-in on Android (OpenFeintFacade): Init starts it, but the player stays signed out
// until a test sets userLoggedIn; what was submitted or shown is recorded.
using System.Collections.Generic;

public class OpenFeintFacade
{
    public static bool initialized;
    public static bool userLoggedIn;
    public static readonly List<int> submittedAchievements = new List<int>();
    public static readonly List<KeyValuePair<string, int>> submittedScores = new List<KeyValuePair<string, int>>();
    public static int achievementsShown, leaderboardsShown;

    public bool isInitialized() { return initialized; }
    public void Init(string title, string key, string secret, string id, int flags) { initialized = true; }
    public bool isUserLoggedIn() { return initialized && userLoggedIn; }
    public void SubmitAchievement(int achievementId) { submittedAchievements.Add(achievementId); }
    public void SubmitScore(string leaderboardId, int score) { submittedScores.Add(new KeyValuePair<string, int>(leaderboardId, score)); }
    public void LaunchAchievements() { achievementsShown++; }
    public void LaunchLeaderboards() { leaderboardsShown++; }
}
