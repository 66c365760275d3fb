/*
 * Plays Multiple Choice mode (ClickChangeGameMode 1) and inspects the lines recorded in
 * Engine.Events for leaderboard and achievement entries. AnswerMultipleChoiceRight reads the
 * answer from the QuestionPlatform in the scene and clicks the button whose text equals it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// What the game reports to the game services, through the Game scene.
/// </summary>
public class LeaderboardTests
{
    private readonly GameManager gameManager = Start();

    private void AnswerMultipleChoiceRight()
    {
        int answer = UnityEngine.Object.FindObjectOfType<QuestionPlatform>().GetAnswer();
        Do("ClickMultipleChoiceButton " + Array.FindIndex(gameManager.GetChoiceButtonsTexts(), t => t.text == answer.ToString()));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void GameOverReportsOnlyANewHighScoreToItsModesLeaderboard(bool tie)
    {
        Do("ClickChangeGameMode 1");
        Do("ClickStart");
        AnswerMultipleChoiceRight();
        int score = gameManager.GetScore();
        if (tie)
        {
            // Storing the current score as the high score makes the game-over score only tie it,
            // and a tie must report nothing.
            PlayerPrefs.SetInt("HighScoreMultipleChoice", score);
        }

        // The continue offer must be fully visible before it can be declined.
        Until(() => gameManager.groupContinue.alpha == 1);
        Do("ClickDeclineToContinueWithExtraLife");
        // A destroyed GameManager converts to false, so this waits for the Game scene to end and
        // any game-over report to be recorded.
        Until(() => !gameManager);

        string[] reports = Engine.Events.Where(e => e.StartsWith("leaderboard:")).ToArray();
        Assert.Equal(tie ? new string[0] : new[] { "leaderboard: HIGH_SCORE_MULTIPLE_CHOICES " + score }, reports);
    }

    [Fact]
    public void FiveRightAnswersInARowReportTheSpreeAchievement()
    {
        Do("ClickChangeGameMode 1");
        Do("ClickStart");
        for (int i = 0; i < 4; i++)
        {
            AnswerMultipleChoiceRight();
        }
        Assert.DoesNotContain(Engine.Events, e => e.StartsWith("achievement:"));

        AnswerMultipleChoiceRight();

        // Only the fifth right answer in a row adds the spree achievement, recorded with the value
        // 100.
        Assert.Contains("achievement: LASER_MATH_SPREE_5 100", Engine.Events);
    }
}
