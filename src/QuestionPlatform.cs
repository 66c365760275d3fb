using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// One question, shown on the "Text" child. Classic boxes fall and are answered on the digit pad;
/// the single platform of multiple choice and true/false stands still and gets a new question after
/// each right answer.
/// </summary>
public class QuestionPlatform : MonoBehaviour
{
    // The order matches GameManager's calculationsEnabled.
    public enum CalculationType
    {
        SUMMATION,
        SUBTRACTION,
        MULTIPLICATION,
        DIVISION
    }

    public float fallSpeed;

    // Keeps every answer within the 9 digits that the digit pad takes.
    private const int MAX_DIFFICULTY = 10000;
    private const int SUMMATION_FACTOR = 5;
    private const int NUMBER_OF_CHOICES = 4;
    // Wrong choices and wrong true/false results lie this close to the answer.
    private const int MAX_WRONG_OFFSET = 5;
    private static readonly string[] OPERATORS = { "+", "-", "x", "÷" };

    private TextMeshPro questionText;
    private BoxCollider2D boxCollider;
    private GameManager gameManager;
    private GameManager.GameMode gameMode;
    private int difficulty;
    private string question;
    private int result;
    private int shownResult;
    private int scoreWhenAsked;
    private int lastPointsWithCombo;

    void Awake()
    {
        questionText = transform.Find("Text").GetComponent<TextMeshPro>();
        boxCollider = GetComponent<BoxCollider2D>();
    }

    void Update()
    {
        if (gameMode == GameManager.GameMode.CLASSIC)
        {
            transform.Translate(0, -fallSpeed * Time.deltaTime, 0, Space.World);
            // Gone once its top is below the bottom of the view.
            Camera view = Camera.main;
            float top = transform.position.y + transform.localScale.y * boxCollider.size.y / 2f;
            if (top < view.transform.position.y - view.orthographicSize)
            {
                gameManager.DeletePlatformFromList(this);
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Asks a new question of the given operation, with larger numbers as difficulty grows. A
    /// subtraction never goes below 0 and a division comes out exact.
    /// </summary>
    public void Initialize(int difficulty, CalculationType calculationType, GameManager gameManager, GameManager.GameMode gameMode)
    {
        this.difficulty = difficulty;
        this.gameManager = gameManager;
        this.gameMode = gameMode;
        // Multiple choice reads what the last answer added only after its next question is asked.
        lastPointsWithCombo = gameManager.GetScore() - scoreWhenAsked;
        scoreWhenAsked = gameManager.GetScore();

        int range = Mathf.Clamp(difficulty, 1, MAX_DIFFICULTY);
        int first;
        int second;
        if (calculationType == CalculationType.SUMMATION)
        {
            first = Random.Range(1, range * SUMMATION_FACTOR + 1);
            second = Random.Range(1, range * SUMMATION_FACTOR + 1);
            result = first + second;
        }
        else if (calculationType == CalculationType.SUBTRACTION)
        {
            first = Random.Range(1, range * SUMMATION_FACTOR + 1);
            second = Random.Range(0, first + 1);
            result = first - second;
        }
        else if (calculationType == CalculationType.MULTIPLICATION)
        {
            first = Random.Range(1, range + 2);
            second = Random.Range(1, range + 2);
            result = first * second;
        }
        else
        {
            second = Random.Range(1, range + 2);
            result = Random.Range(1, range + 2);
            first = second * result;
        }
        question = first + " " + OPERATORS[(int)calculationType] + " " + second;

        shownResult = result;
        if (gameMode == GameManager.GameMode.MULTIPLE_CHOICE)
        {
            SetChoices();
        }
        else if (gameMode == GameManager.GameMode.TRUE_FALSE && Random.Range(0, 2) == 0)
        {
            shownResult = WrongResult();
        }
        AskAgain();
    }

    /// <summary>
    /// The right answer and three other numbers, all different, go on the choice buttons with the
    /// answer at a random place.
    /// </summary>
    private void SetChoices()
    {
        List<int> choices = new List<int> { result };
        while (choices.Count < NUMBER_OF_CHOICES)
        {
            int choice = WrongResult();
            if (!choices.Contains(choice))
            {
                choices.Add(choice);
            }
        }
        int answerIndex = Random.Range(0, NUMBER_OF_CHOICES);
        choices[0] = choices[answerIndex];
        choices[answerIndex] = result;

        TextMeshProUGUI[] choiceTexts = gameManager.GetChoiceButtonsTexts();
        for (int i = 0; i < NUMBER_OF_CHOICES; i++)
        {
            choiceTexts[i].text = choices[i].ToString();
        }
    }

    // A number near the result that is not the result and not below 0.
    private int WrongResult()
    {
        int wrong;
        do
        {
            wrong = result + Random.Range(-MAX_WRONG_OFFSET, MAX_WRONG_OFFSET + 1);
        }
        while (wrong == result || wrong < 0);
        return wrong;
    }

    /// <summary>
    /// The result; in true/false 1 when the equation shown is right and -1 when it is not.
    /// </summary>
    public int GetAnswer()
    {
        if (gameMode == GameManager.GameMode.TRUE_FALSE)
        {
            return shownResult == result ? 1 : -1;
        }
        return result;
    }

    public int GetPoints()
    {
        return result;
    }

    /// <summary>
    /// Classic: called after a right answer is scored and before the spree grows, so the combo is
    /// the spree so far times the difficulty, as GameManager adds it.
    /// </summary>
    public void ShowPoints()
    {
        int points = (result == 0 ? 1 : GetPoints()) + gameManager.GetCorrectAnswersSpree() * difficulty;
        questionText.text = "+" + points;
    }

    /// <summary>
    /// What the last right answer added to the score. True/false asks before its next question is
    /// set, multiple choice after.
    /// </summary>
    public string GetPointsWithCombo()
    {
        int points = gameMode == GameManager.GameMode.TRUE_FALSE ? gameManager.GetScore() - scoreWhenAsked : lastPointsWithCombo;
        return "+" + points;
    }

    public void AskAgain()
    {
        questionText.text = gameMode == GameManager.GameMode.TRUE_FALSE ? question + " = " + shownResult : question;
    }

    public void RevealAnswer()
    {
        questionText.text = question + " = " + result;
    }
}
