/*
 * Reports scores and achievement progress through Unity's Social API and opens its leaderboard and
 * achievement screens. Each call depends on the sign-in result recorded by Start. The game mode
 * selects which leaderboard id receives a score.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class Leaderboard : MonoBehaviour {

    private const string LEADERBOARD_CLASSIC_IOS = "HIGH_SCORE";
    private const string LEADERBOARD_MULTIPLE_CHOICES_IOS = "HIGH_SCORE_MULTIPLE_CHOICES";
    private const string LEADERBOARD_TRUE_FALSE_IOS = "HIGH_SCORE_TRUE_FALSE";

    private bool authenticated;

    void Start () {
        // Sign-in is asynchronous, so calls made before the callback arrives are dropped, not
        // queued.
        Social.localUser.Authenticate(success => authenticated = success);
	}

    /// <summary>
    /// Leaderboard id per mode is chosen here; nothing is sent before the user is signed in.
    /// </summary>
    public void ReportScore(GameManager.GameMode gameMode, long score) {
        string leaderboard = string.Empty;
        if (gameMode == GameManager.GameMode.CLASSIC)
            leaderboard = LEADERBOARD_CLASSIC_IOS;
        else if (gameMode == GameManager.GameMode.MULTIPLE_CHOICE)
            leaderboard = LEADERBOARD_MULTIPLE_CHOICES_IOS;
        else if (gameMode == GameManager.GameMode.TRUE_FALSE)
            leaderboard = LEADERBOARD_TRUE_FALSE_IOS;
        if (authenticated)
            Social.ReportScore(score, leaderboard, success => { });
    }

    public void ShowLeaderboard() {
        if (authenticated)
            Social.ShowLeaderboardUI();
    }

    /// <summary>
    /// The division is done in double, so a total of 0 produces infinity or NaN rather than an
    /// exception.
    /// </summary>
    public void ReportAchievementProgress(string achievementName, int current, int total) {
        // Progress is a percentage: 1 of 1 is 100.
        if (authenticated)
            Social.ReportProgress(achievementName, 100.0 * current / total, success => { });
    }

    public void showAchievements() {
        if (authenticated)
            Social.ShowAchievementsUI();
    }
}
