// Stand-in for the game services that Unity's Social API reports to (a sign-in service): the user
// signs in, and each report or view opened is printed.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        public void Authenticate(Action<bool> callback)
        {
            callback(true);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static readonly LocalUser localUser = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Engine.Events.Add($"leaderboard: {board} {score}");
            callback(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Engine.Events.Add($"achievement: {achievementID} {progress}");
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            Engine.Events.Add("leaderboard shown");
        }

        public static void ShowAchievementsUI()
        {
            Engine.Events.Add("achievements shown");
        }
    }
}
