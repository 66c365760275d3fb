using UnityEngine;
using UnityEngine.SocialPlatforms;

public class Leaderboard : MonoBehaviour {

    private const string LEADERBOARD_CLASSIC_IOS = "HIGH_SCORE";
    private const string LEADERBOARD_MULTIPLE_CHOICES_IOS = "HIGH_SCORE_MULTIPLE_CHOICES";
    private const string LEADERBOARD_TRUE_FALSE_IOS = "HIGH_SCORE_TRUE_FALSE";

    private bool authenticated;

    void Start () {
	}

    /// <summary>
    /// Leaderboard id per mode is chosen here; nothing is reported yet.
    /// </summary>
    public void ReportScore(GameManager.GameMode gameMode, long score) {
        string leaderboard = string.Empty;
    }

    public void ShowLeaderboard() {

    }

    public void ReportAchievementProgress(string achievementName, int current, int total) {

    }

    public void showAchievements() {

    }
}
