/*
 * Checks question generation and scoring in Classic, Multiple Choice (mode 1) and True/False (mode
 * 2). The first three tests answer as a player does, by typed digits, choice buttons or screen
 * taps, and compare the score gain with the shown texts. The rest call Initialize 200 times on one
 * platform and check what it shows against GetAnswer. LastFloatingText reads the newest floating
 * text, where a gain is shown.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The questions of the three modes, answered in the Game scene as a player answers them.
/// </summary>
public class QuestionPlatformTests
{
    private readonly GameManager gameManager = Start();

    private static string LastFloatingText()
    {
        // The helper relies on the last object found being the newest floating text.
        return Object.FindObjectsOfType<FloatingText>().Last().GetComponent<TextMeshPro>().text;
    }

    [Fact]
    public void ClassicBoxShowsWhatItsTypedAnswerScored()
    {
        Do("ClickStart");
        // After 190 frames the first box must be showing two numbers around one operator.
        Do("frames 190");
        QuestionPlatform box = Object.FindObjectOfType<QuestionPlatform>();
        string question = box.transform.Find("Text").GetComponent<TextMeshPro>().text;
        Assert.Matches(@"^\d+ [-+x÷] \d+$", question);

        Type(box.GetAnswer());

        int score = gameManager.GetScore();
        Assert.True(score > 0);
        // After a right answer the box text turns into the points earned, with a plus sign.
        Assert.Equal("+" + score, box.transform.Find("Text").GetComponent<TextMeshPro>().text);
        Assert.Equal(1, gameManager.GetCorrectAnswersSpree());

        // The next box adds the spree times the difficulty.
        Do("frames 360");
        // Single demands exactly one box other than the first one present after 360 frames.
        QuestionPlatform next = Object.FindObjectsOfType<QuestionPlatform>().Single(platform => platform != box);
        Type(next.GetAnswer());
        // The gain is the box's points, or 1 when its answer is 0, plus the 8 bonus; e.g. a score
        // of 12 and points of 7 give 12 + 7 + 8 = 27.
        Assert.Equal(score + (next.GetAnswer() == 0 ? 1 : next.GetPoints()) + 8, gameManager.GetScore());
        Assert.Equal("+" + (gameManager.GetScore() - score), next.transform.Find("Text").GetComponent<TextMeshPro>().text);
    }

    [Fact]
    public void MultipleChoiceScoresTheRightChoiceWithItsComboAndNothingForAWrongOne()
    {
        Do("ClickChangeGameMode 1");
        Do("ClickStart");
        int score = 0;
        for (int i = 0; i < 2; i++)
        {
            int answer = Object.FindObjectOfType<QuestionPlatform>().GetAnswer();
            int choice = System.Array.FindIndex(gameManager.GetChoiceButtonsTexts(), t => t.text == answer.ToString());
            Do("ClickMultipleChoiceButton " + choice);
            // The floating text must show exactly the gain over the score before the click.
            Assert.Equal("+" + (gameManager.GetScore() - score), LastFloatingText());
            score = gameManager.GetScore();
        }

        int right = Object.FindObjectOfType<QuestionPlatform>().GetAnswer();
        // Takes the first button whose text differs from the answer.
        int wrong = System.Array.FindIndex(gameManager.GetChoiceButtonsTexts(), t => t.text != right.ToString());
        Do("ClickMultipleChoiceButton " + wrong);

        Assert.Equal(score, gameManager.GetScore());
        Assert.Equal(0, gameManager.GetCorrectAnswersSpree());
        // After the wrong click the platform found still reports the same answer.
        Assert.Equal(right, Object.FindObjectOfType<QuestionPlatform>().GetAnswer());
    }

    [Fact]
    public void TrueFalseScoresATapOnTheRightSideAndNothingForTheOther()
    {
        Do("ClickChangeGameMode 2");
        Do("ClickStart");
        int score = 0;
        for (int i = 0; i < 2; i++)
        {
            // GetAnswer is 1 for a true equation and -1 for a false one; a tap at x 200 on the
            // left answers true, at x 900 on the right false.
            bool isTrue = Object.FindObjectOfType<QuestionPlatform>().GetAnswer() == 1;
            Do(isTrue ? "tap 200 960" : "tap 900 960");
            Assert.Equal("+" + (gameManager.GetScore() - score), LastFloatingText());
            Assert.True(gameManager.GetScore() >= score);
            score = gameManager.GetScore();
        }
        Assert.Equal(2, gameManager.GetCorrectAnswersSpree());

        bool wrongSideIsLeft = Object.FindObjectOfType<QuestionPlatform>().GetAnswer() == -1;
        Do(wrongSideIsLeft ? "tap 200 960" : "tap 900 960");

        Assert.Equal(score, gameManager.GetScore());
        Assert.Equal(0, gameManager.GetCorrectAnswersSpree());
    }

    [Theory]
    [InlineData(QuestionPlatform.CalculationType.SUMMATION)]
    [InlineData(QuestionPlatform.CalculationType.SUBTRACTION)]
    [InlineData(QuestionPlatform.CalculationType.MULTIPLICATION)]
    [InlineData(QuestionPlatform.CalculationType.DIVISION)]
    public void EachOperationAsksAWholeAnswerOfZeroOrMore(QuestionPlatform.CalculationType calculationType)
    {
        Do("ClickStart");
        // One platform is made from the summation box prefab and re-initialized with the given
        // operation at difficulty 8 in Classic mode.
        QuestionPlatform platform = Object.Instantiate(gameManager.boxSummation, Vector3.zero, new Quaternion()).GetComponent<QuestionPlatform>();
        for (int i = 0; i < 200; i++)
        {
            platform.Initialize(8, calculationType, gameManager, GameManager.GameMode.CLASSIC);
            // Splitting on spaces gives number, operator, number; dropping index 1 leaves the two
            // operands, e.g. "12 x 3" gives [12, 3].
            int[] numbers = platform.transform.Find("Text").GetComponent<TextMeshPro>().text.Split(' ').Where((word, index) => index != 1).Select(int.Parse).ToArray();
            int answer = platform.GetAnswer();
            // An inexact division expects -1, which never equals an answer in range, so it fails
            // the check below.
            int expected = calculationType switch
            {
                QuestionPlatform.CalculationType.SUMMATION => numbers[0] + numbers[1],
                QuestionPlatform.CalculationType.SUBTRACTION => numbers[0] - numbers[1],
                QuestionPlatform.CalculationType.MULTIPLICATION => numbers[0] * numbers[1],
                // Exact: the answer times the divisor gives the number divided.
                _ => numbers[1] * answer == numbers[0] ? answer : -1
            };
            Assert.Equal(expected, answer);
            Assert.InRange(answer, 0, 999999999);
            // In Classic mode a box's points equal its answer.
            Assert.Equal(answer, platform.GetPoints());
        }
    }

    [Fact]
    public void ChoicesAreFourDifferentNumbersWithTheAnswerAmongThem()
    {
        Do("ClickChangeGameMode 1");
        Do("ClickStart");
        QuestionPlatform platform = Object.FindObjectOfType<QuestionPlatform>();
        for (int i = 0; i < 200; i++)
        {
            // Each Initialize in Multiple Choice mode refills the four choice buttons.
            platform.Initialize(1, QuestionPlatform.CalculationType.SUBTRACTION, gameManager, GameManager.GameMode.MULTIPLE_CHOICE);
            int[] choices = gameManager.GetChoiceButtonsTexts().Select(t => int.Parse(t.text)).ToArray();
            // Four distinct values means no choice repeats.
            Assert.Equal(4, choices.Distinct().Count());
            Assert.Contains(platform.GetAnswer(), choices);
        }
    }

    [Fact]
    public void TrueFalseAnswerTellsWhetherTheEquationShownIsRight()
    {
        Do("ClickChangeGameMode 2");
        Do("ClickStart");
        QuestionPlatform platform = Object.FindObjectOfType<QuestionPlatform>();
        // Indexed by answer + 1: slot 0 counts false equations (-1), slot 2 true ones (1), and
        // slot 1 stays unused.
        int[] seen = new int[3];
        for (int i = 0; i < 200; i++)
        {
            platform.Initialize(8, QuestionPlatform.CalculationType.SUMMATION, gameManager, GameManager.GameMode.TRUE_FALSE);
            string[] words = platform.transform.Find("Text").GetComponent<TextMeshPro>().text.Split(' ');
            // The text reads "a + b = c", so words 0, 2 and 4 are the numbers.
            bool right = int.Parse(words[0]) + int.Parse(words[2]) == int.Parse(words[4]);
            Assert.Equal(right ? 1 : -1, platform.GetAnswer());
            seen[platform.GetAnswer() + 1]++;
        }
        // Both outcomes must occur in 200 draws, so equations shown are neither always right nor
        // always wrong.
        Assert.True(seen[0] > 0 && seen[2] > 0);
    }
}
