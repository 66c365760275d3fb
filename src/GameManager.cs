/*
 * Runs a math quiz game in Unity: the menu, robot color customization, three play modes, scoring,
 * and settings kept in PlayerPrefs with localized texts. Awake seeds any missing preferences and
 * parses the language file. Start then caches UI objects and restores the saved settings.
 * ClickStart builds the question platforms, and Update drives the timers and tap input while
 * gameStarted is true. Answers arrive through PressNumber, ClickMultipleChoiceButton or screen
 * taps and are checked against QuestionPlatform answers, which moves currentScore, the
 * correct-answer spree and the laser. ClickRestart saves the scores and reloads the scene, which
 * rebuilds all state from PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds all menu, customization and in-game state as fields. Most methods read or write
/// PlayerPrefs keys that InitializePlayerPrefs seeds with defaults.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// The ordinals 0, 1 and 2 are what the GameMode preference stores and what SetGameModeButton
    /// sends to the robot's animator, so reordering the members changes what saved choices mean.
    /// </summary>
    public enum GameMode
    {
        CLASSIC,
        MULTIPLE_CHOICE,
        TRUE_FALSE
    }

    #region Variables
    public GameObject boxSummation;
    public GameObject boxSubtraction;
    public GameObject boxMultiplication;
    public GameObject boxDivision;
    public GameObject boxMultipleChoice;
    public GameObject boxTrueFalse;
    public GameObject platformTrue;
    public GameObject platformFalse;

	private Vector3[] optionPositions;
    private int[] options;

    /// <summary>
    /// Update compares spawnBoxTimer with this value, so a classic box appears once more than 6
    /// scaled seconds have passed. ClickStart starts the timer at 3, so the first box comes after
    /// about 3 seconds.
    /// </summary>
    private const float SPAWN_BOX_TIME = 6.0f;
    /// <summary>
    /// Seconds between automatic difficulty steps in Update while the difficulty is not locked. A
    /// run started at 8 reaches 12 after about 80 seconds.
    /// </summary>
    private const float INCREASE_DIFFICULTY_TIME = 20;
    /// <summary>
    /// The two classic-mode spawn points, mirrored at x = 5 and x = -5 at the same height. SpawnBox
    /// picks one of them at random.
    /// </summary>
    private Vector3[] spawnPositions;
    private int difficulty;
    /// <summary>
    /// Live platforms that classic scoring and the extra-life search scan. SpawnBox adds to it, and
    /// a correct classic answer removes each matched entry.
    /// </summary>
    private List<QuestionPlatform> questionPlatforms;
    /// <summary>
    /// The single reused platform of the multiple-choice and true/false modes. SpawnBox
    /// re-initializes it with a new question instead of spawning another.
    /// </summary>
    private QuestionPlatform onlyPlatform;

    private TextMeshProUGUI answerText;
    private TextMeshProUGUI scoreText;
    private TextMeshProUGUI difficultyText;
    private TextMeshProUGUI difficultySliderText;
    private TextMeshProUGUI dialogueText;

    /// <summary>
    /// Score of the current run. It lives only in memory until ClickRestart writes it as the last
    /// score and, when higher, as the mode's high score.
    /// </summary>
    private int currentScore;
    private Robot robot;
    /// <summary>
    /// Set by ClickStart. It gates the Update timers and tap input, and decides whether Escape
    /// pauses.
    /// </summary>
    private bool gameStarted;
    private bool questionAsked;
    /// <summary>
    /// Both timers grow by scaled frame time. A spree speed-up makes spawning and difficulty growth
    /// faster, and a pause (time scale 0) stops them.
    /// </summary>
    private float spawnBoxTimer;
    private float increaseDifficultyTimer;

    public CanvasGroup groupPause;
    public CanvasGroup groupMenu;
    public CanvasGroup groupCustomization;
    public CanvasGroup groupGame;
    public CanvasGroup groupContinue;
    private CanvasGroup groupGameClassic;
    private CanvasGroup groupGameMultipleChoice;
    private CanvasGroup groupGameTrueFalse;

    private TextMeshProUGUI[] choiceButtonTexts;
    private TextMeshProUGUI[] trueFalseButtonTexts;

    /// <summary>
    /// Snapshot of currentOrganColors taken when customization opens. ClickCancelCustomization
    /// copies it back, and GiveRewardForAds refreshes it after an unlock.
    /// </summary>
    private int[] organColorsWhenPressedCustomization;
    private Slider difficultySlider;

    public SpriteRenderer laserSprite;
    /// <summary>
    /// Flags in the order summation, subtraction, multiplication, division, matching the
    /// CalculationType values that SpawnBox draws. ClickCalculationButton keeps at least one of
    /// them true.
    /// </summary>
    private bool[] calculationsEnabled;
    private CanvasGroup[] calculationButtons;
    /// <summary>
    /// ShowLock shows this panel whenever any selected color is locked. Update keeps its button
    /// interactable only while a rewarded ad is ready.
    /// </summary>
    private CanvasGroup watchAdsPanel;

    /// <summary>
    /// When true, Update skips automatic difficulty increases. It is saved as DifficultyLock with
    /// the value 1 or 0.
    /// </summary>
    private bool difficultyLocked;
    public Sprite spriteLocked;
    public Sprite spriteUnlocked;

    private Image difficultyLockImage;

    private Image sliderBG;

    private Animator canvasAnimator;
    /// <summary>
    /// Three unlock sets, each indexed by color: 0 is torsos, 1 is heads, and 2 is arms, shared by
    /// all four arm slots. InitializePlayerPrefs creates each with NUMBER_OF_ROBOT_COLOR_SETS
    /// entries.
    /// </summary>
    private bool[][] unlockedOrganColors;
    /// <summary>
    /// Selected color per slot: 0 torso, 1 head, and 2 to 5 the four arms. The arrow buttons keep
    /// each value between 0 and NUMBER_OF_ROBOT_COLOR_SETS - 1.
    /// </summary>
    private int[] currentOrganColors;

    /// <summary>
    /// Lock icons per slot, in the same order as currentOrganColors. ShowLock enables an icon when
    /// that slot's color is not unlocked.
    /// </summary>
    private Image[] organLocks;
    public const int NUMBER_OF_ROBOT_COLOR_SETS = 10;
    private GameObject backButton;
    /// <summary>
    /// Toggled by ClickPause. True/false taps in Update are ignored while it is set.
    /// </summary>
    private bool paused;
    private Transform laserMask;
    /// <summary>
    /// ClickPause switches its y scale between 570 and 5700.
    /// </summary>
    private Transform mask;

    private XMLParser parser;
    private string difficultyExtraText;
    /// <summary>
    /// Number of languages that ChangeLanguage cycles through. A stored Language of 10 wraps back
    /// to 0.
    /// </summary>
    public const int NUMBER_OF_LANGUAGES = 11;

    /// <summary>
    /// Localized hints from the parser. Index 0 is shown first, and ChangeHint draws later hints
    /// starting from index 1.
    /// </summary>
    private string[] hints;
    private int currentHint;

    private Animator redMaskAnimator;
    private RawImage redMask2;

    private SoundManager soundManager;
    public Sprite soundOn;
    public Sprite soundOff;
    public Sprite musicOn;
    public Sprite musicOff;

    private AdManager adManager;

    private Button unlockButton;
    private Button cancelCustomizationButton;
    private Button playButton;

    /// <summary>
    /// The first color unlock needs this sum of high scores. Each unlock raises the threshold by
    /// NEXT_COLOR_POINTS, giving 2000, then 6000, then 10000, and so on.
    /// </summary>
    public const int NEXT_COLOR_POINTS_START = 2000;
    public const int NEXT_COLOR_POINTS = 4000;

    /// <summary>
    /// Multiplier for the bonus on each correct answer. It is capped at MAX_NUMBER_OF_CORRECT_SPREE
    /// and cleared by a wrong answer.
    /// </summary>
    private int correctAnswerSpree;

    /// <summary>
    /// The same count without the cap, so the spree achievements at 20, 50 and 100 can be reached.
    /// </summary>
    private int correctAnswerSpreeForAchievements;

    /// <summary>
    /// Caps correctAnswerSpree and serves as the divisor in the pitch formula, so the top pitch and
    /// time scale equal 1 + MAX_SOUND_PITCH_INCREASE.
    /// </summary>
    private const int MAX_NUMBER_OF_CORRECT_SPREE = 15;

    private const float MAX_SOUND_PITCH_INCREASE = 0.5f;

    private Leaderboard leaderboard;
    private GameMode gameMode;

    public GameObject parentalGate;
    /// <summary>
    /// ClickParentalGateOK compares the parsed input with this number.
    /// </summary>
    private int parentalGateAnswer;
    #endregion

    #region Initialize
    /// <summary>
    /// The call order matters. InitializePlayerPrefs finds the parser and parses the language file
    /// that SetMenuTexts reads. SetGameModeButton caches the in-game panel groups that SetMenuTexts
    /// needs. SetMenuTexts fills dialogueText, hints, difficulty and difficultyLocked, which Start
    /// uses later.
    /// </summary>
    private void Awake()
    {
        InitializePlayerPrefs();
        SetGameModeButton();
        SetMenuTexts();
        LoadCurrentOrgans();
    }

    /// <summary>
    /// Runs after every Awake in the scene and relies on the fields Awake filled. It caches UI
    /// components by hierarchy path, restores the operation toggles, slider, sound settings and
    /// unlock state from PlayerPrefs, and leaves only the menu panel active. Each load of the Game
    /// scene, including the one after ClickRestart, passes through here.
    /// </summary>
    void Start()
    {
        // Time.timeScale survives a scene load, so this resets any value left by a pause, a spree
        // speed-up or the continue panel.
        Time.timeScale = 1;
        Application.targetFrameRate = 60;
        leaderboard = FindObjectOfType<Leaderboard>();
        spawnPositions = new Vector3[2] { new Vector3(5, 9.72f, 0), new Vector3(-5, 9.72f, 0) };
        questionPlatforms = new List<QuestionPlatform>();
        robot = FindObjectOfType<Robot>();
        answerText = groupGame.transform.Find("AnswerText").GetComponent<TextMeshProUGUI>();
        scoreText = groupGame.transform.Find("Score").GetComponent<TextMeshProUGUI>();
        difficultyText = groupGame.transform.Find("Difficulty").GetComponent<TextMeshProUGUI>();
 
        // Menu element 12 is the score label used by every score display in this class.
        scoreText.text = parser.GetMenuElements()[12] + ":\n" + currentScore.ToString();

        adManager = FindObjectOfType<AdManager>();

        calculationsEnabled = new bool[4];
        calculationButtons = new CanvasGroup[4];
        calculationButtons[0] = groupMenu.transform.Find("Operations/Summation").GetComponent<CanvasGroup>();
        calculationButtons[1] = groupMenu.transform.Find("Operations/Subtraction").GetComponent<CanvasGroup>();
        calculationButtons[2] = groupMenu.transform.Find("Operations/Multiplication").GetComponent<CanvasGroup>();
        calculationButtons[3] = groupMenu.transform.Find("Operations/Division").GetComponent<CanvasGroup>();

        // A stored 1 means on; any other stored value reads as off.
        calculationsEnabled[0] = PlayerPrefs.GetInt("Summation") == 1 ? true : false;
        calculationsEnabled[1] = PlayerPrefs.GetInt("Subtraction") == 1 ? true : false;
        calculationsEnabled[2] = PlayerPrefs.GetInt("Multiplication") == 1 ? true : false;
        calculationsEnabled[3] = PlayerPrefs.GetInt("Division") == 1 ? true : false;


        // Disabled operations are drawn at 60% opacity. ClickCalculationButton uses the same two
        // values when it toggles.
        calculationButtons[0].alpha = calculationsEnabled[0] ? 1 : 0.6f;
        calculationButtons[1].alpha = calculationsEnabled[1] ? 1 : 0.6f;
        calculationButtons[2].alpha = calculationsEnabled[2] ? 1 : 0.6f;
        calculationButtons[3].alpha = calculationsEnabled[3] ? 1 : 0.6f;

        difficultySlider = groupMenu.transform.Find("DifficultySlider").GetComponent<Slider>();
        sliderBG = groupMenu.transform.Find("DifficultySlider/Background2").GetComponent<Image>();
        // difficulty and difficultyLocked were loaded from PlayerPrefs by SetMenuTexts during
        // Awake.
        difficultySlider.value = difficulty;
        difficultyLockImage = difficultySlider.transform.Find("LockButton").GetComponent<Image>();
        difficultyLockImage.sprite = difficultyLocked ? spriteLocked : spriteUnlocked;

        float maxSliderValue = difficultySlider.maxValue;

        // Background opacity rises linearly from 0.75 at value 0 to 1 at the slider maximum; at
        // half the maximum it is 0.875. Because maxSliderValue is a float, the division is not
        // truncated. ChangeDifficulty repeats this step.
        float newBGAlpha = Mathf.Lerp(0.75f, 1, difficulty / maxSliderValue);

        sliderBG.color = new Color(sliderBG.color.r, sliderBG.color.g, sliderBG.color.b, newBGAlpha);

        // Slot order matches currentOrganColors. Index 4 is found under PanelLeg2 and index 5
        // under PanelLeg1.
        organLocks = new Image[6];
        organLocks[0] = groupCustomization.transform.Find("RobotPanel/PanelTorso/Lock").GetComponent<Image>();
        organLocks[1] = groupCustomization.transform.Find("RobotPanel/PanelHead/Lock").GetComponent<Image>();
        organLocks[2] = groupCustomization.transform.Find("RobotPanel/PanelArm1/Lock").GetComponent<Image>();
        organLocks[3] = groupCustomization.transform.Find("RobotPanel/PanelArm2/Lock").GetComponent<Image>();
        organLocks[4] = groupCustomization.transform.Find("RobotPanel/PanelLeg2/Lock").GetComponent<Image>();
        organLocks[5] = groupCustomization.transform.Find("RobotPanel/PanelLeg1/Lock").GetComponent<Image>();

        backButton = groupCustomization.transform.Find("BackButton").gameObject;
        watchAdsPanel = groupCustomization.transform.Find("WatchAds").GetComponent<CanvasGroup>();

        ActivatePanel(watchAdsPanel, false);

        redMaskAnimator = groupGame.transform.Find("RedMask").GetComponent<Animator>();
        redMask2 = groupGame.transform.Find("RedMask2").GetComponent<RawImage>();

        canvasAnimator = GameObject.Find("Canvas").GetComponent<Animator>();
        mask = GameObject.Find("Mask").transform;
        laserMask = GameObject.Find("LaserMask").transform;

        // hints was filled by SetMenuTexts. The first hint shows now, and ChangeHint replaces it
        // every 8 seconds.
        dialogueText.text = hints[0];
        currentHint = 0;

        InvokeRepeating("ChangeHint", 8.0f, 8.0f);

        soundManager = FindObjectOfType<SoundManager>();

        // Once the AdsRemoved flag is 1, the remove-ads button stays non-interactable on every
        // load.
        bool adsRemoved = PlayerPrefs.GetInt("AdsRemoved") == 1 ? true : false;
        if (adsRemoved)
        {
            groupCustomization.transform.Find("RemoveAdsButton").GetComponent<Button>().interactable = false;
        }

        int soundsEnabled = PlayerPrefs.GetInt("SoundsEnabled");
        int musicsEnabled = PlayerPrefs.GetInt("MusicsEnabled");
        groupMenu.transform.Find("SoundButton").GetComponent<Image>().sprite = soundsEnabled == 1 ? soundOn : soundOff;
        groupMenu.transform.Find("MusicButton").GetComponent<Image>().sprite = musicsEnabled == 1 ? musicOn : musicOff;

        unlockButton = groupCustomization.transform.Find("WatchAds/UnlockButton").GetComponent<Button>();
        cancelCustomizationButton = groupCustomization.transform.Find("CancelCustomizationButton").GetComponent<Button>();
        playButton = groupCustomization.transform.Find("PlayButton").GetComponent<Button>();
        // The unlock button is usable only when the three modes' high scores add up to the stored
        // threshold. For example, 1500 + 300 + 400 = 2200 passes the starting 2000.
        int totalScore = GetHighScore(GameMode.CLASSIC) + GetHighScore(GameMode.MULTIPLE_CHOICE) + GetHighScore(GameMode.TRUE_FALSE);
        int score = PlayerPrefs.GetInt("NewColorPoint");

        unlockButton.interactable = totalScore >= score;

        // Index 0 receives the sound flag and index 1 the music flag. ClickSoundButton and
        // ClickMusicButton pass the same pairs.
        soundManager.Mute(0, soundsEnabled == 1 ? true : false);
        soundManager.Mute(1, musicsEnabled == 1 ? true : false);

        // A skippable ad is shown only when the ad manager reports both that it is time and that
        // an ad is ready. ClickStart makes the same check.
        if (adManager.IsItTime() && adManager.IsSkippableAdReady())
        {
            adManager.ShowSkippableAd();
        }

        ActivatePanel(groupMenu, true);
        ActivatePanel(groupPause, false);
        ActivatePanel(groupCustomization, false);
        ActivatePanel(groupGame, false);
        ActivatePanel(groupContinue, false);
        laserSprite.enabled = false;

        // The rating prompt takes its title, message and two button labels from menu elements 16
        // to 19 before it is shown.
        PaperPlaneTools.RateBox.Instance.DefaultTextSettings.Title = parser.GetMenuElements()[16];
        PaperPlaneTools.RateBox.Instance.DefaultTextSettings.Message = parser.GetMenuElements()[17];
        PaperPlaneTools.RateBox.Instance.DefaultTextSettings.RateButtonTitle = parser.GetMenuElements()[18];
        PaperPlaneTools.RateBox.Instance.DefaultTextSettings.PostponeButtonTitle = parser.GetMenuElements()[19];

        PaperPlaneTools.RateBox.Instance.Show();

        Camera.main.orthographicSize = 5;
        // Height divided by width. Above 2 (for example 2400 by 1080 gives 2.22), the canvas
        // scaler is set to lean strongly toward matching width.
        float ratio = (float)Screen.height / Screen.width;

        if (ratio > 2)
        {
            CanvasScaler canvasScaler = FindObjectOfType<CanvasScaler>();
            canvasScaler.matchWidthOrHeight = 0.12f;
        }

        // Achievements are reported on every scene load from the saved high score of the selected
        // mode. ManageAndroidStuff then hides three menu buttons found by name.
        DetectScoreAchievement();
        ManageAndroidStuff();
    }

    /// <summary>
    /// Reads the PlayerPrefs key for the given mode; a mode that matches no branch returns 0.
    /// SetHighScore, GetLastScore and SetLastScore follow the same per-mode key pattern.
    /// </summary>
    public int GetHighScore(GameMode gameMode)
    {
        int score = 0;

        if (gameMode == GameMode.CLASSIC)
        {
            score = PlayerPrefs.GetInt("HighScoreClassic");
        }
        else if (gameMode == GameMode.MULTIPLE_CHOICE)
        {
            score = PlayerPrefs.GetInt("HighScoreMultipleChoice");
        }
        if (gameMode == GameMode.TRUE_FALSE)
        {
            score = PlayerPrefs.GetInt("HighScoreTrueFalse");
        }

        return score;
    }

    private void SetHighScore(GameMode gameMode, int score)
    {
        if (gameMode == GameMode.CLASSIC)
        {
            PlayerPrefs.SetInt("HighScoreClassic", score);
        }
        else if (gameMode == GameMode.MULTIPLE_CHOICE)
        {
            PlayerPrefs.SetInt("HighScoreMultipleChoice", score);
        }
        if (gameMode == GameMode.TRUE_FALSE)
        {
            PlayerPrefs.SetInt("HighScoreTrueFalse", score);
        }
    }

    private int GetLastScore(GameMode gameMode)
    {
        int score = 0;

        if (gameMode == GameMode.CLASSIC)
        {
            score = PlayerPrefs.GetInt("LastScoreClassic");
        }
        else if (gameMode == GameMode.MULTIPLE_CHOICE)
        {
            score = PlayerPrefs.GetInt("LastScoreMultipleChoice");
        }
        if (gameMode == GameMode.TRUE_FALSE)
        {
            score = PlayerPrefs.GetInt("LastScoreTrueFalse");
        }

        return score;
    }

    private void SetLastScore(GameMode gameMode, int score)
    {
        if (gameMode == GameMode.CLASSIC)
        {
            PlayerPrefs.SetInt("LastScoreClassic", score);
        }
        else if (gameMode == GameMode.MULTIPLE_CHOICE)
        {
            PlayerPrefs.SetInt("LastScoreMultipleChoice", score);
        }
        if (gameMode == GameMode.TRUE_FALSE)
        {
            PlayerPrefs.SetInt("LastScoreTrueFalse", score);
        }
    }

    /// <summary>
    /// Starts a run in the selected mode. It builds that mode's question platform or places the
    /// robot, arms the laser, resets the timers, swaps to the game panel and takes the difficulty
    /// from the slider. Each run therefore starts at the slider value, not at a value raised during
    /// play.
    /// </summary>
    public void ClickStart()
    {
        Laser laser = laserSprite.GetComponent<Laser>();
        laser.enabled = true;
        robot.StartGame(true, gameMode);

        if (gameMode == GameMode.MULTIPLE_CHOICE)
        {
            // Multiple choice uses one platform at (0, 4). The SpawnBox call right after gives it
            // its first question.
            onlyPlatform = Instantiate(boxMultipleChoice, new Vector3(0, 4, 0), new Quaternion()).GetComponent<QuestionPlatform>();
            robot.GetComponent<Animator>().SetInteger("GameMode", 1);
            robot.transform.Find("Seat").GetComponent<SpriteRenderer>().enabled = true;
            robot.transform.Find("Seat/BoxBackground").GetComponent<SpriteRenderer>().enabled = true;
            SpawnBox();
        }
        else if (gameMode == GameMode.TRUE_FALSE)
        {
            onlyPlatform = Instantiate(boxTrueFalse, new Vector3(0, 4.0f, 0), new Quaternion()).GetComponent<QuestionPlatform>();
            SpawnBox();
            float xOffset = 2.35f;
            // The prefab fields are overwritten with the spawned instances at x = -2.35 and x =
            // 2.35, rotated 90°. Later code such as CheckAnswerTrueFalse and ClickPause therefore
            // works on these scene objects.
            platformTrue = Instantiate(platformTrue, new Vector3(-xOffset, 5, 0), Quaternion.Euler(0, 0, 90));
            platformFalse = Instantiate(platformFalse, new Vector3(xOffset, 5, 0), Quaternion.Euler(0, 0, 90));

            // The robot starts aimed at the true-side platform.
            robot.SetTarget(platformTrue.transform, true);

            float ratio = (float)Screen.height / Screen.width;

            if (ratio > 2)
            {
                // Tall screens (height over width above 2) get a larger orthographic view in this
                // mode only.
                Camera.main.orthographicSize = 5.62f;
            }
        }
        else if (gameMode == GameMode.CLASSIC)
        {
            // Classic mode only moves the robot here; its boxes arrive later from Update's spawn
            // timer.
            robot.transform.position = new Vector3(0, 10.49f, 0);
        }

        laser.SetGameMode(gameMode, platformTrue, platformFalse);

        laser.GetComponent<Animator>().Play("LaserStart");
        gameStarted = true;
        increaseDifficultyTimer = 0;
        // Starting at 3 instead of 0 halves the wait for the first classic box, since Update
        // spawns once the timer passes 6.
        spawnBoxTimer = 3;

        ActivatePanel(groupMenu, false);
        ActivatePanel(groupPause, false);
        ActivatePanel(groupCustomization, false);
        ActivatePanel(groupContinue, false);
        ActivatePanel(groupGame, true);

        laserSprite.enabled = true;

        difficulty = (int)difficultySlider.value;
        difficultyText.text = parser.GetMenuElements()[6] + ":\n" + difficulty;

        canvasAnimator.SetTrigger("SwitchToGame");
        soundManager.PlaySound(SoundType.BUTTON_CLICK);

        if (adManager.IsItTime() && adManager.IsSkippableAdReady())
        {
            adManager.ShowSkippableAd();
        }
    }

    /// <summary>
    /// index is stored as the GameMode ordinal: 0 classic, 1 multiple choice, 2 true/false.
    /// SetMenuTexts then shows that mode's high and last score and reloads the difficulty from
    /// PlayerPrefs.
    /// </summary>
    public void ClickChangeGameMode(int index)
    {
        PlayerPrefs.SetInt("GameMode", index);
        SetGameModeButton();
        SetMenuTexts();
    }

    /// <summary>
    /// Toggles one operation but refuses to turn off the last one left. With only Division on,
    /// clicking Division (index 3) changes nothing, which keeps SpawnBox's random search able to
    /// finish. The click sound plays either way.
    /// </summary>
    public void ClickCalculationButton(int index)
    {
        int enabledNumber = 0;

        for (int i = 0; i < calculationsEnabled.Length; i++)
        {
            if (calculationsEnabled[i])
            {
                enabledNumber++;
            }
        }

        if (enabledNumber != 1 || !calculationsEnabled[index])
        {
            calculationsEnabled[index] = !calculationsEnabled[index];
            int value = calculationsEnabled[index] ? 1 : 0;
            calculationButtons[index].alpha = calculationsEnabled[index] ? 1 : 0.6f;

            if (index == 0)
            {
                PlayerPrefs.SetInt("Summation", value);
            }
            else if (index == 1)
            {
                PlayerPrefs.SetInt("Subtraction", value);
            }
            else if (index == 2)
            {
                PlayerPrefs.SetInt("Multiplication", value);
            }
            else if (index == 3)
            {
                PlayerPrefs.SetInt("Division", value);
            }
        }

        soundManager.PlaySound(SoundType.BUTTON_CLICK);
    }

    /// <summary>
    /// Called by the InvokeRepeating set up in Start. Random picks start at index 1, so hint 0
    /// appears only on the first display or when SetMenuTexts shows it.
    /// </summary>
    public void ChangeHint()
    {
        int randomIndex = Random.Range(1, hints.Length - 1);
        currentHint = randomIndex;
        dialogueText.text = hints[currentHint];
    }

    /// <summary>
    /// Reads the slider and recolors its background as Start does. It then rewrites the label with
    /// a lock suffix (menu element 8 when locked, 7 when not) and saves the value as Difficulty.
    /// </summary>
    public void ChangeDifficulty()
    {
        difficulty = (int)difficultySlider.value;
        string lockExtraText = " " + (difficultyLocked ? parser.GetMenuElements()[8] : parser.GetMenuElements()[7]);

        float maxSliderValue = difficultySlider.maxValue;

        float newBGAlpha = Mathf.Lerp(0.75f, 1, difficulty / maxSliderValue);

        sliderBG.color = new Color(sliderBG.color.r, sliderBG.color.g, sliderBG.color.b, newBGAlpha);

        difficultySliderText.text = parser.GetMenuElements()[6] + ": " + difficulty.ToString() + lockExtraText;
        PlayerPrefs.SetInt("Difficulty", difficulty);
        // soundManager is assigned late in Start. If this runs as a slider callback while Start is
        // setting the slider value, the check skips the click sound.
        if (soundManager != null)
        {
            soundManager.PlaySound(SoundType.BUTTON_CLICK);
        }
    }

    /// <summary>
    /// Flips the lock, saves it as 1 or 0, and redraws the label and icon. The slider value is left
    /// as it is.
    /// </summary>
    public void ClickLockDifficultyButton()
    {
        difficultyLocked = !difficultyLocked;

        PlayerPrefs.SetInt("DifficultyLock", difficultyLocked ? 1 : 0);

        string lockExtraText = " " + (difficultyLocked ? parser.GetMenuElements()[8] : parser.GetMenuElements()[7]);

        difficultySliderText.text = parser.GetMenuElements()[6] + ": " + difficulty.ToString() + lockExtraText;

        difficultyLockImage.sprite = difficultyLocked ? spriteLocked : spriteUnlocked;

        soundManager.PlaySound(SoundType.BUTTON_CLICK);
    }
    #endregion

    #region Game
    /// <summary>
    /// During a run, each frame spawns classic boxes, raises the difficulty when unlocked, turns
    /// true/false taps into answers and advances both timers. Outside a run it only keeps the
    /// watch-ads button in step with rewarded-ad readiness. Escape is handled in both states.
    /// </summary>
    private void Update()
    {
        if (gameStarted)
        {
            // Only classic mode spawns on a timer; the other modes ask a new question from their
            // answer checks.
            if (spawnBoxTimer > SPAWN_BOX_TIME && gameMode == GameMode.CLASSIC)
            {
                SpawnBox();
                spawnBoxTimer = 0;
            }
            if (!difficultyLocked)
            {
                if (increaseDifficultyTimer > INCREASE_DIFFICULTY_TIME)
                {
                    IncreaseDifficulty();
                    increaseDifficultyTimer = 0;
                }
            }

            // Taps count only between 25% and 85% of screen height. The left 40% answers true and
            // the right 40% answers false, leaving a 20% dead zone in the middle. On a 1080 by
            // 1920 screen, a tap at (300, 1000) answers true and one at (540, 1000) does nothing.
            if (gameMode == GameMode.TRUE_FALSE && Input.GetMouseButtonDown(0) && !paused)
            {
                Vector3 touchPos = Input.mousePosition;
                if (touchPos.y < Screen.height * 0.85f && touchPos.y > Screen.height * 0.25f)
                {
                    if (touchPos.x < Screen.width * 0.4f)
                    {
                        CheckAnswerTrueFalse(true, false);
                    }
                    else if (touchPos.x > Screen.width * 0.6f)
                    {
                        CheckAnswerTrueFalse(false, false);
                    }
                }
            }

            spawnBoxTimer += Time.deltaTime;
            increaseDifficultyTimer += Time.deltaTime;
        }
        else
        {
            if (watchAdsPanel.alpha > 0)
            {
                watchAdsPanel.GetComponent<Button>().interactable = adManager.IsRewardedAdReady();
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (gameStarted)
            {
                ClickPause();
            }
            // Escape leaves customization only when every selected color is unlocked, the same
            // condition under which ShowLock enables the back button.
            if (groupCustomization.interactable && AreColorsUnlocked())
            {
                ClickBackButton();
            }
        }
    }

    private void RaycastButton()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit.collider != null)
            {
                string pressedButtonText = hit.collider.gameObject.transform.Find("Text").GetComponent<TextMeshPro>().text;
            }
        }
    }

    /// <summary>
    /// Raises the difficulty by one for the running game and its label only. The saved Difficulty
    /// preference and the slider keep their values.
    /// </summary>
    private void IncreaseDifficulty()
    {
        difficulty++;
        difficultyText.text = parser.GetMenuElements()[6] + ":\n" + difficulty;
    }

    /// <summary>
    /// Draws random operation types until it hits an enabled one, so at least one
    /// calculationsEnabled flag must be true or the loop never ends. Classic mode instantiates that
    /// operation's box prefab at a random spawn point, and the other modes re-initialize
    /// onlyPlatform. Either way the platform receives the current difficulty and is added to
    /// questionPlatforms.
    /// </summary>
    private void SpawnBox()
    {
        QuestionPlatform.CalculationType calculationType = QuestionPlatform.CalculationType.SUMMATION;
        bool calculationFound = false;
        while (!calculationFound)
        {
            // With int arguments, Random.Range excludes 4, giving 0 to 3 in CalculationType order.
            // With only multiplication enabled, about three draws in four are rejected.
            calculationType = (QuestionPlatform.CalculationType)Random.Range(0, 4);

            if (calculationType == QuestionPlatform.CalculationType.SUMMATION && calculationsEnabled[0])
            {
                calculationFound = true;
            }
            else if (calculationType == QuestionPlatform.CalculationType.SUBTRACTION && calculationsEnabled[1])
            {
                calculationFound = true;
            }
            else if (calculationType == QuestionPlatform.CalculationType.MULTIPLICATION && calculationsEnabled[2])
            {
                calculationFound = true;
            }
            else if (calculationType == QuestionPlatform.CalculationType.DIVISION && calculationsEnabled[3])
            {
                calculationFound = true;
            }
        }

        // 0 or 1, used as an index into spawnPositions.
        int randomSpawnIndex = Random.Range(0, 2);
        QuestionPlatform platform;
        if (gameMode == GameMode.CLASSIC)
        {
            GameObject boxToSpawn = null;
            if (calculationType == QuestionPlatform.CalculationType.SUMMATION)
            {
                boxToSpawn = Instantiate(boxSummation, spawnPositions[randomSpawnIndex], new Quaternion());
            }
            else if (calculationType == QuestionPlatform.CalculationType.SUBTRACTION)
            {
                boxToSpawn = Instantiate(boxSubtraction, spawnPositions[randomSpawnIndex], new Quaternion());
            }
            else if (calculationType == QuestionPlatform.CalculationType.MULTIPLICATION)
            {
                boxToSpawn = Instantiate(boxMultiplication, spawnPositions[randomSpawnIndex], new Quaternion());
            }
            else if (calculationType == QuestionPlatform.CalculationType.DIVISION)
            {
                boxToSpawn = Instantiate(boxDivision, spawnPositions[randomSpawnIndex], new Quaternion());
            }
            platform = boxToSpawn.GetComponent<QuestionPlatform>();
        }
        else
        {
            platform = onlyPlatform;
        }
        platform.Initialize(difficulty, calculationType, this, gameMode);
        AddPlatformToList(platform);
    }

    public void AddPlatformToList(QuestionPlatform platform)
    {
        questionPlatforms.Add(platform);
    }

    public void DeletePlatformFromList(QuestionPlatform platform)
    {
        questionPlatforms.Remove(platform);
    }

    /// <summary>
    /// Appends the pressed digit, plays the sound for its value and checks the answer at once. A
    /// box whose answer is 1 is therefore hit on the first keypress even if 12 was meant. input
    /// must parse as an int, or int.Parse throws.
    /// </summary>
    public void PressNumber(string input)
    {
        answerText.text += input;
        int number = int.Parse(input);
        soundManager.PlayNumberSound(number);
        CheckClassicAnswers();
    }

    /// <summary>
    /// Does nothing while the entry is empty or robot.isHeadFlying() is true. Every platform whose
    /// answer equals the typed number is scored and removed, not only the first. Each earns 1 point
    /// for an answer of 0, otherwise the platform's points, plus correctAnswerSpree × difficulty
    /// taken before the spree grows. For example, spree 2 at difficulty 8 adds 16.
    /// </summary>
    public void CheckClassicAnswers()
    {
        if (answerText.text != string.Empty && !robot.isHeadFlying())
        {
            // Ten or more digits are discarded instead of parsed; nine digits, such as 999999999,
            // still fit in an int.
            if (answerText.text.Length >= 10)
            {
                answerText.text = string.Empty;
            }
            else
            {
                int answer = int.Parse(answerText.text);
                for (int i = 0; i < questionPlatforms.Count; i++)
                {
                    if (answer == questionPlatforms[i].GetAnswer())
                    {
                        robot.SetTarget(questionPlatforms[i].transform, false);
                        if (answer == 0)
                        {
                            currentScore += 1;
                        }
                        else
                        {
                            currentScore += questionPlatforms[i].GetPoints();
                        }
                        currentScore += correctAnswerSpree * difficulty;
                        questionPlatforms[i].ShowPoints();
                        IncreaseCorrectAnswerSpree();
                        scoreText.text = parser.GetMenuElements()[12] + ":\n" + currentScore.ToString();
                        DeletePlatformFromList(questionPlatforms[i]);
                        // Stepping back after a removal keeps the loop from skipping the element
                        // that moved into index i. The comparison keeps using the parsed answer
                        // after the text is cleared.
                        i--;
                        answerText.text = string.Empty;
                    }
                }
            }
        }
    }

    public void ClickMultipleChoiceButton(int index)
    {
        CheckMultipleChoiceAnswer(index);

    }

    /// <summary>
    /// choiceIndex -1 is the extra-life path. It counts as correct and sets answer to 0, so it
    /// earns exactly 1 point with no spree bonus and no spree growth. A real choice parses the
    /// button's text and compares it with onlyPlatform's answer. A correct answer shoots the laser,
    /// re-initializes the platform through SpawnBox and pulls the laser by 0.5 (1.5 for an extra
    /// life). A wrong one repeats the question, pushes the laser by 1.25 and clears the spree.
    /// </summary>
    private void CheckMultipleChoiceAnswer(int choiceIndex)
    {
        if (!robot.isHeadFlying())
        {
            bool extraLife = false;
            int answer;
            if (choiceIndex == -1)
            {
                extraLife = true;
                answer = 0;
            }
            else
            {
                answer = int.Parse(choiceButtonTexts[choiceIndex].text);
            }

            if (answer == onlyPlatform.GetAnswer() || extraLife)
            {
                // A correct chosen answer of 0 also scores 1 point instead of the platform's
                // points.
                if (answer == 0)
                {
                    currentScore += 1;
                }
                else if (!extraLife)
                {
                    currentScore += onlyPlatform.GetPoints();
                }
                if (!extraLife)
                {
                    currentScore += correctAnswerSpree * difficulty;
                    IncreaseCorrectAnswerSpree();
                }

                scoreText.text = parser.GetMenuElements()[12] + ":\n" + currentScore.ToString();
                answerText.text = string.Empty;

                robot.ShootLaser(laserSprite.transform);
                SpawnBox();
                
                if (!extraLife)
                {
                    string pointsWithCombo = onlyPlatform.GetPointsWithCombo();
                    robot.SpawnFloatingText(pointsWithCombo);

                    laserSprite.GetComponent<Laser>().ChangeMoveDistanceBy(-0.5f);
                }
                else
                {
                    laserSprite.GetComponent<Laser>().ChangeMoveDistanceBy(-1.5f);
                }
            }
            else
            {
                onlyPlatform.AskAgain();
                laserSprite.GetComponent<Laser>().ChangeMoveDistanceBy(1.25f);
                ResetCorrectAnswerSpree(true);

                soundManager.PlaySound(SoundType.WRONG);
            }
        }

        // The click sound plays even when the robot's head is flying and the answer was ignored.
        soundManager.PlaySound(SoundType.BUTTON_CLICK);
    }

    /// <summary>
    /// left means the true side. It is encoded as 1 and the right side as -1 to compare with
    /// onlyPlatform.GetAnswer(). A correct pick scores the platform's points plus the spree bonus,
    /// aims the robot at the chosen platform, pulls the laser by 0.05 and asks a new question. A
    /// wrong pick repeats the question, triggers ComeLaser on the chosen platform, pushes the laser
    /// by 1 and clears the spree.
    /// </summary>
    private void CheckAnswerTrueFalse(bool left, bool correctedByExtraLife)
    {
        if (!robot.isHeadFlying())
        {
            if (!correctedByExtraLife)
            {
                int answer = left ? 1 : -1;
                if (answer == onlyPlatform.GetAnswer())
                {
                    currentScore += onlyPlatform.GetPoints();
                    currentScore += correctAnswerSpree * difficulty;
                    IncreaseCorrectAnswerSpree();
                    scoreText.text = parser.GetMenuElements()[12] + ":\n" + currentScore.ToString();
                    answerText.text = string.Empty;
                    if (left)
                    {
                        robot.SetTarget(platformTrue.transform, left);
                    }
                    else
                    {
                        robot.SetTarget(platformFalse.transform, left);
                    }

                    Laser laser = laserSprite.GetComponent<Laser>();
                    string pointsWithCombo = onlyPlatform.GetPointsWithCombo();
                    laser.SpawnFloatingText(pointsWithCombo);
                    laser.ChangeMoveDistanceBy(-0.05f);

                    SpawnBox();
                }
                else
                {
                    onlyPlatform.AskAgain();
                    if (left)
                    {
                        platformTrue.GetComponent<Animator>().SetTrigger("ComeLaser");
                        robot.SetTarget(platformTrue.transform, left);
                    }
                    else
                    {
                        platformFalse.GetComponent<Animator>().SetTrigger("ComeLaser");
                        robot.SetTarget(platformFalse.transform, left);
                    }
                    laserSprite.GetComponent<Laser>().ChangeMoveDistanceBy(1);
                    ResetCorrectAnswerSpree(true);

                    soundManager.PlaySound(SoundType.WRONG);
                }
            }
            else
            {
                // The extra-life path does not judge an answer and scores no points. It pulls the
                // laser back by 3 and spawns a new question.
                Laser laser = laserSprite.GetComponent<Laser>();
                robot.SetTarget(platformTrue.transform, left);
                laser.ChangeMoveDistanceBy(-3);
                SpawnBox();
            }
        }
    }

    /// <summary>
    /// Both counters grow, and achievements are checked before the cap.
    /// correctAnswerSpreeForAchievements therefore keeps counting past 15 while correctAnswerSpree
    /// stays at 15.
    /// </summary>
    private void IncreaseCorrectAnswerSpree()
    {
        correctAnswerSpree++;
        correctAnswerSpreeForAchievements++;
        DetectSpreeAchievement();

        if (correctAnswerSpree >= MAX_NUMBER_OF_CORRECT_SPREE)
        {
            correctAnswerSpree = MAX_NUMBER_OF_CORRECT_SPREE;
        }
        if (correctAnswerSpree > 2)
        {
            // Every third spree step (3, 6, 9, 12, 15) sets pitch and time scale to 1 + spree ×
            // MAX_SOUND_PITCH_INCREASE / MAX_NUMBER_OF_CORRECT_SPREE. Spree 3 gives 1.1 and spree 15
            // gives 1.5.
            if (correctAnswerSpree % 3 == 0)
            {
                float newPitch = (1 + correctAnswerSpree * MAX_SOUND_PITCH_INCREASE / MAX_NUMBER_OF_CORRECT_SPREE);
                soundManager.SetPitch(newPitch);
                Time.timeScale = newPitch;
            }
        }
    }

    /// <summary>
    /// Clears both counters. With changePitch it also returns time scale and sound pitch to 1,
    /// undoing the spree speed-up.
    /// </summary>
    public void ResetCorrectAnswerSpree(bool changePitch)
    {
        correctAnswerSpree = 0;
        correctAnswerSpreeForAchievements = 0;
        if (changePitch)
        {
            float defaultPitch = 1;
            Time.timeScale = defaultPitch;
            soundManager.SetPitch(defaultPitch);
        }
    }

    /// <summary>
    /// Snapshots the current colors for cancelling. After 0.25 s,
    /// DeactivateRobotStuffForCustomization hides the robot's mode platforms and seat and sets its
    /// animator GameMode to 0. ClickBackButton brings them back through a delayed
    /// SetGameModeButton.
    /// </summary>
    public void ClickCustomizationPanel()
    {
        SaveOrganColorsForCustomization();
        Invoke("DeactivateRobotStuffForCustomization", 0.25f);
        canvasAnimator.SetTrigger("SwitchMenu");
        ActivatePanel(groupCustomization, true);
        soundManager.PlaySound(SoundType.BUTTON_CLICK);
    }

    public void ClickRefreshButton()
    {
        FindObjectOfType<Purchasor>().RefreshToRestoreIAP();
    }

    /// <summary>
    /// Copies into the six-entry snapshot array created by LoadCurrentOrgans.
    /// </summary>
    private void SaveOrganColorsForCustomization()
    {
        for (int i = 0; i < organColorsWhenPressedCustomization.Length; i++)
        {
            organColorsWhenPressedCustomization[i] = currentOrganColors[i];
        }
    }

    /// <summary>
    /// Restores the snapshot taken on entry and redraws each slot's sprite and lock. Slots 4 and 5
    /// are drawn as Robot.Organ.ARM_3 and ARM_4.
    /// </summary>
    public void ClickCancelCustomization()
    {
        for (int i = 0; i < organColorsWhenPressedCustomization.Length; i++)
        {
            currentOrganColors[i] = organColorsWhenPressedCustomization[i];
        }

        robot.SetOrganSprite(Robot.Organ.TORSO, currentOrganColors[0]);
        robot.SetOrganSprite(Robot.Organ.HEAD, currentOrganColors[1]);
        robot.SetOrganSprite(Robot.Organ.ARM_1, currentOrganColors[2]);
        robot.SetOrganSprite(Robot.Organ.ARM_2, currentOrganColors[3]);
        robot.SetOrganSprite(Robot.Organ.ARM_3, currentOrganColors[4]);
        robot.SetOrganSprite(Robot.Organ.ARM_4, currentOrganColors[5]);

        ShowLock(0, currentOrganColors[0]);
        ShowLock(1, currentOrganColors[1]);
        ShowLock(2, currentOrganColors[2]);
        ShowLock(3, currentOrganColors[3]);
        ShowLock(4, currentOrganColors[4]);
        ShowLock(5, currentOrganColors[5]);
    }

    /// <summary>
    /// Steps one color back with wrap-around, so 0 becomes 9. The slot index is cast straight to
    /// Robot.Organ, so the slot order must match that enum's order. The lock refresh may bring up
    /// the watch-ads panel.
    /// </summary>
    public void ClickLeftOrganArrow(int organIndex)
    {
        currentOrganColors[organIndex]--;
        if (currentOrganColors[organIndex] < 0)
        {
            currentOrganColors[organIndex] = NUMBER_OF_ROBOT_COLOR_SETS - 1;
        }

        robot.SetOrganSprite((Robot.Organ)organIndex, currentOrganColors[organIndex]);

        ShowLock(organIndex, currentOrganColors[organIndex]);
        soundManager.PlaySound(SoundType.BUTTON_CLICK);
    }

    /// <summary>
    /// Steps one color forward; 9 wraps back to 0.
    /// </summary>
    public void ClickRightOrganArrow(int organIndex)
    {
        currentOrganColors[organIndex]++;
        if (currentOrganColors[organIndex] >= NUMBER_OF_ROBOT_COLOR_SETS)
        {
            currentOrganColors[organIndex] = 0;
        }

        robot.SetOrganSprite((Robot.Organ)organIndex, currentOrganColors[organIndex]);

        ShowLock(organIndex, currentOrganColors[organIndex]);
        soundManager.PlaySound(SoundType.BUTTON_CLICK);
    }

    public void ClickWatchAds()
    {
        if (adManager.IsRewardedAdReady())
        {
            adManager.ShowRewardedAd();
        }
        soundManager.PlaySound(SoundType.BUTTON_CLICK);
    }

    /// <summary>
    /// Checks the summed high scores against the threshold. When they reach it, the threshold rises
    /// by 4000 and one selected color is unlocked. With a total of 7000 and a threshold of 6000,
    /// the threshold becomes 10000 and the button turns off. The explanation text is rebuilt with
    /// the current threshold either way.
    /// </summary>
    public void ClickUnlockButton()
    {
        int totalScore = GetHighScore(GameMode.CLASSIC) + GetHighScore(GameMode.MULTIPLE_CHOICE) + GetHighScore(GameMode.TRUE_FALSE);
        int score = PlayerPrefs.GetInt("NewColorPoint");
        if (totalScore >= score)
        {
            score += NEXT_COLOR_POINTS;
            PlayerPrefs.SetInt("NewColorPoint", score);
            GiveRewardForAds();
            unlockButton.interactable = totalScore >= score;
        }
        TextMeshProUGUI explanationTitle = groupCustomization.transform.Find("WatchAds/AdsExplanation").GetComponent<TextMeshProUGUI>();
        explanationTitle.text = parser.GetMenuElements()[10];
        int newStars = PlayerPrefs.GetInt("NewColorPoint");
        explanationTitle.text = explanationTitle.text.Replace("*", newStars.ToString());
        soundManager.PlaySound(SoundType.BUTTON_CLICK);
    }

    /// <summary>
    /// Walks the six slots in order and unlocks the color of the first slot whose selection is
    /// locked, mapping slots 2 to 5 to the shared arm set. Setting i to 999 ends the loop after
    /// that single unlock. The locks are redrawn and the three sets saved, and the snapshot is
    /// refreshed so cancelling keeps the newly unlocked selection.
    /// </summary>
    public void GiveRewardForAds()
    {
        int index = 0;
        for (int i = 0; i < currentOrganColors.Length; i++)
        {
            if (i < 2)
            {
                index = i;
            }
            else
            {
                index = 2;
            }

            if (!unlockedOrganColors[index][currentOrganColors[i]])
            {
                unlockedOrganColors[index][currentOrganColors[i]] = true;

                ShowLock(0, currentOrganColors[0]);
                ShowLock(1, currentOrganColors[1]);
                ShowLock(2, currentOrganColors[2]);
                ShowLock(3, currentOrganColors[3]);
                ShowLock(4, currentOrganColors[4]);
                ShowLock(5, currentOrganColors[5]);

                PlayerPrefsX.SetBoolArray("UnlockedTorsos", unlockedOrganColors[0]);
                PlayerPrefsX.SetBoolArray("UnlockedHeads", unlockedOrganColors[1]);
                PlayerPrefsX.SetBoolArray("UnlockedArms", unlockedOrganColors[2]);

                i = 999;
            }
        }

        SaveOrganColorsForCustomization();
    }

    /// <summary>
    /// Starts the non-consumable purchase only when the purchasing object reports it is
    /// initialized; otherwise only the click sound plays.
    /// </summary>
    public void ClickRemoveAds()
    {
        soundManager.PlaySound(SoundType.BUTTON_CLICK);
        Purchasor purchasor = FindObjectOfType<Purchasor>();
        if (purchasor.IsInitialized())
        {
            purchasor.BuyNonConsumable();
        }
    }

    /// <summary>
    /// Empty or non-numeric input makes int.Parse throw and, like a wrong number, turns the input
    /// text red. A correct answer starts the purchase when possible and destroys the input field's
    /// parent object, which closes the gate.
    /// </summary>
    public void ClickParentalGateOK()
    {
        try
        {
            int answer = int.Parse(FindObjectOfType<InputField>().text);
            if (answer == parentalGateAnswer)
            {
                Purchasor purchasor = FindObjectOfType<Purchasor>();
                if (purchasor.IsInitialized())
                {
                    purchasor.BuyNonConsumable();
                }
                Destroy(FindObjectOfType<InputField>().transform.parent.gameObject);
            }
            else
            {
                FindObjectOfType<InputField>().transform.Find("Text").GetComponent<Text>().color = Color.red;
            }
        }
        catch
        {
            FindObjectOfType<InputField>().transform.Find("Text").GetComponent<Text>().color = Color.red;
        }
    }

    /// <summary>
    /// Destroys the same parent object as a correct answer, without buying.
    /// </summary>
    public void ClickParentalGateCancel()
    {
        Destroy(FindObjectOfType<InputField>().transform.parent.gameObject);
    }

    /// <summary>
    /// Marks ads as removed, unlocks every color in all three sets, saves them and redraws the
    /// locks. LoadCurrentOrgans then re-reads the saved chosen colors, replacing any selection that
    /// has not been saved through ClickBackButton.
    /// </summary>
    public void RemoveAds()
    {
        PlayerPrefs.SetInt("AdsRemoved", 1);
        groupCustomization.transform.Find("RemoveAdsButton").GetComponent<Button>().interactable = false;

        for (int i = 0; i < NUMBER_OF_ROBOT_COLOR_SETS; i++)
        {
            unlockedOrganColors[0][i] = true;
            unlockedOrganColors[1][i] = true;
            unlockedOrganColors[2][i] = true;
        }

        PlayerPrefsX.SetBoolArray("UnlockedTorsos", unlockedOrganColors[0]);
        PlayerPrefsX.SetBoolArray("UnlockedHeads", unlockedOrganColors[1]);
        PlayerPrefsX.SetBoolArray("UnlockedArms", unlockedOrganColors[2]);

        ShowLock(0, currentOrganColors[0]);
        ShowLock(1, currentOrganColors[1]);
        ShowLock(2, currentOrganColors[2]);
        ShowLock(3, currentOrganColors[3]);
        ShowLock(4, currentOrganColors[4]);
        ShowLock(5, currentOrganColors[5]);
        LoadCurrentOrgans();
    }

    /// <summary>
    /// 1 - value flips between 0 and 1. The new state drives the icon, the saved flag and the mute
    /// call for index 0.
    /// </summary>
    public void ClickSoundButton()
    {
        int soundsEnabled = PlayerPrefs.GetInt("SoundsEnabled");
        soundsEnabled = 1 - soundsEnabled;
        groupMenu.transform.Find("SoundButton").GetComponent<Image>().sprite = soundsEnabled == 1 ? soundOn : soundOff;
        PlayerPrefs.SetInt("SoundsEnabled", soundsEnabled);
        soundManager.Mute(0, soundsEnabled == 1 ? true : false);
        soundManager.PlaySound(SoundType.BUTTON_CLICK);
    }

    /// <summary>
    /// Same toggle as ClickSoundButton, for the MusicsEnabled key and index 1.
    /// </summary>
    public void ClickMusicButton()
    {
        int musicsEnabled = PlayerPrefs.GetInt("MusicsEnabled");
        musicsEnabled = 1 - musicsEnabled;
        groupMenu.transform.Find("MusicButton").GetComponent<Image>().sprite = musicsEnabled == 1 ? musicOn : musicOff;
        PlayerPrefs.SetInt("MusicsEnabled", musicsEnabled);
        soundManager.Mute(1, musicsEnabled == 1 ? true : false);
        soundManager.PlaySound(SoundType.BUTTON_CLICK);
    }

    /// <summary>
    /// Shows or hides one slot's lock icon, then re-applies the customization gating from all six
    /// slots. Any locked selection shows the watch-ads panel, hides and disables the back button,
    /// shows the cancel button and makes play non-interactable. colorIndex must lie within the
    /// set's length.
    /// </summary>
    private void ShowLock(int organIndex, int colorIndex)
    {
        if (organIndex == 0)
        {
            organLocks[organIndex].enabled = !unlockedOrganColors[0][colorIndex];
        }
        else if (organIndex == 1)
        {
            organLocks[organIndex].enabled = !unlockedOrganColors[1][colorIndex];
        }
        else if (organIndex == 2 || organIndex == 3 || organIndex == 4 || organIndex == 5)
        {
            organLocks[organIndex].enabled = !unlockedOrganColors[2][colorIndex];
        }

        bool canSelectColors = AreColorsUnlocked();

        ActivatePanel(watchAdsPanel, !canSelectColors);

        backButton.GetComponent<Button>().enabled = canSelectColors;
        backButton.GetComponentInChildren<Image>().enabled = canSelectColors;

        cancelCustomizationButton.enabled = !canSelectColors;
        playButton.interactable = canSelectColors;
        cancelCustomizationButton.GetComponentInChildren<Image>().enabled = !canSelectColors;
    }

    /// <summary>
    /// True only when each of the six selected colors is unlocked in its set; slots 2 to 5 all
    /// check the arm set.
    /// </summary>
    private bool AreColorsUnlocked()
    {
        bool canSelectColors = false;

        if (unlockedOrganColors[0][currentOrganColors[0]] &&
            unlockedOrganColors[1][currentOrganColors[1]] &&
            unlockedOrganColors[2][currentOrganColors[2]] &&
            unlockedOrganColors[2][currentOrganColors[3]] &&
            unlockedOrganColors[2][currentOrganColors[4]] &&
            unlockedOrganColors[2][currentOrganColors[5]])
        {
            canSelectColors = true;
        }

        return canSelectColors;
    }

    /// <summary>
    /// Saves the chosen colors and reports the colorful achievement when earned. After 0.35 s it
    /// re-runs SetGameModeButton to restore the mode visuals that customization hid.
    /// </summary>
    public void ClickBackButton()
    {
        Invoke("SetGameModeButton", 0.35f);
        canvasAnimator.SetTrigger("SwitchMenu");
        SaveChosenOrgans();

        DetectColorfulAchievement();
        soundManager.PlaySound(SoundType.BUTTON_CLICK);
    }

    /// <summary>
    /// LoadCurrentOrgans reads these keys on the next scene load.
    /// </summary>
    private void SaveChosenOrgans()
    {
        PlayerPrefs.SetInt("ChosenTorso", currentOrganColors[0]);
        PlayerPrefs.SetInt("ChosenHead", currentOrganColors[1]);
        PlayerPrefs.SetInt("ChosenArm1", currentOrganColors[2]);
        PlayerPrefs.SetInt("ChosenArm2", currentOrganColors[3]);
        PlayerPrefs.SetInt("ChosenArm3", currentOrganColors[4]);
        PlayerPrefs.SetInt("ChosenArm4", currentOrganColors[5]);
    }

    /// <summary>
    /// Hidden panels stay in the scene, but they become invisible and stop receiving clicks and
    /// focus.
    /// </summary>
    private void ActivatePanel(CanvasGroup group, bool active)
    {
        group.alpha = active ? 1 : 0;
        group.blocksRaycasts = active;
        group.interactable = active;
    }

    /// <summary>
    /// Animator GameMode 0 is the same value that SetGameModeButton sends for classic mode.
    /// </summary>
    private void DeactivateRobotStuffForCustomization()
    {
        robot.GetComponent<Animator>().SetInteger("GameMode", 0);

        robot.transform.Find("Platform-1").GetComponent<SpriteRenderer>().enabled = false;
        robot.transform.Find("Platform-1/BoxBackground").GetComponent<SpriteRenderer>().enabled = false;

        robot.transform.Find("Platform-2").GetComponent<SpriteRenderer>().enabled = false;
        robot.transform.Find("Platform-2/BoxBackground").GetComponent<SpriteRenderer>().enabled = false;

        robot.transform.Find("Seat").GetComponent<SpriteRenderer>().enabled = false;
        robot.transform.Find("Seat/BoxBackground").GetComponent<SpriteRenderer>().enabled = false;
    }
    #endregion

    #region PlayerPrefs
    /// <summary>
    /// Writes a default for each missing key so later reads find a value. The defaults are: all
    /// four operations on, difficulty 8 and unlocked, only color 0 unlocked in each set, classic
    /// mode, sounds and music on, and a first unlock threshold of 2000. The language default comes
    /// from the system language through the parser. ParseXML runs last, once the Language key is
    /// certain to exist.
    /// </summary>
    private void InitializePlayerPrefs()
    {
        parser = FindObjectOfType<XMLParser>();

        if (!PlayerPrefs.HasKey("AdsRemoved"))
        {
            PlayerPrefs.SetInt("AdsRemoved", 0);
        }
        if (!PlayerPrefs.HasKey("NewColorPoint"))
        {
            PlayerPrefs.SetInt("NewColorPoint", NEXT_COLOR_POINTS_START);
        }
        if (!PlayerPrefs.HasKey("Summation"))
        {
            PlayerPrefs.SetInt("Summation", 1);
        }
        if (!PlayerPrefs.HasKey("Subtraction"))
        {
            PlayerPrefs.SetInt("Subtraction", 1);
        }
        if (!PlayerPrefs.HasKey("Multiplication"))
        {
            PlayerPrefs.SetInt("Multiplication", 1);
        }
        if (!PlayerPrefs.HasKey("Division"))
        {
            PlayerPrefs.SetInt("Division", 1);
        }
        if (!PlayerPrefs.HasKey("Difficulty"))
        {
            PlayerPrefs.SetInt("Difficulty", 8);
        }
        if (!PlayerPrefs.HasKey("DifficultyLock"))
        {
            PlayerPrefs.SetInt("DifficultyLock", 0);
        }
        if (!PlayerPrefs.HasKey("ChosenHead"))
        {
            PlayerPrefs.SetInt("ChosenHead", 0);
        }
        if (!PlayerPrefs.HasKey("ChosenTorso"))
        {
            PlayerPrefs.SetInt("ChosenTorso", 0);
        }
        if (!PlayerPrefs.HasKey("ChosenArm1"))
        {
            PlayerPrefs.SetInt("ChosenArm1", 0);
        }
        if (!PlayerPrefs.HasKey("ChosenArm2"))
        {
            PlayerPrefs.SetInt("ChosenArm2", 0);
        }
        if (!PlayerPrefs.HasKey("ChosenArm3"))
        {
            PlayerPrefs.SetInt("ChosenArm3", 0);
        }
        if (!PlayerPrefs.HasKey("ChosenArm4"))
        {
            PlayerPrefs.SetInt("ChosenArm4", 0);
        }
        if (!PlayerPrefs.HasKey("UnlockedHeads"))
        {
            bool[] unlockedHeads = new bool[NUMBER_OF_ROBOT_COLOR_SETS];
            unlockedHeads[0] = true;
            PlayerPrefsX.SetBoolArray("UnlockedHeads", unlockedHeads);
        }
        if (!PlayerPrefs.HasKey("UnlockedTorsos"))
        {
            bool[] unlockedTorsos = new bool[NUMBER_OF_ROBOT_COLOR_SETS];
            unlockedTorsos[0] = true;
            PlayerPrefsX.SetBoolArray("UnlockedTorsos", unlockedTorsos);
        }
        if (!PlayerPrefs.HasKey("UnlockedArms"))
        {
            bool[] unlockedArms = new bool[NUMBER_OF_ROBOT_COLOR_SETS];
            unlockedArms[0] = true;
            PlayerPrefsX.SetBoolArray("UnlockedArms", unlockedArms);
        }

        if (!PlayerPrefs.HasKey("LastScoreClassic"))
        {
            PlayerPrefs.SetInt("LastScoreClassic", 0);
        }
        if (!PlayerPrefs.HasKey("LastScoreMultipleChoice"))
        {
            PlayerPrefs.SetInt("LastScoreMultipleChoice", 0);
        }
        if (!PlayerPrefs.HasKey("LastScoreTrueFalse"))
        {
            PlayerPrefs.SetInt("LastScoreTrueFalse", 0);
        }

        if (!PlayerPrefs.HasKey("HighScoreClassic"))
        {
            PlayerPrefs.SetInt("HighScoreClassic", 0);
        }
        if (!PlayerPrefs.HasKey("HighScoreMultipleChoice"))
        {
            PlayerPrefs.SetInt("HighScoreMultipleChoice", 0);
        }
        if (!PlayerPrefs.HasKey("HighScoreTrueFalse"))
        {
            PlayerPrefs.SetInt("HighScoreTrueFalse", 0);
        }

        if (!PlayerPrefs.HasKey("Language"))
        {
            XMLParser.Language language = parser.learnLanguage(Application.systemLanguage);
            PlayerPrefs.SetInt("Language", (int)language);
        }

        if (!PlayerPrefs.HasKey("SoundsEnabled"))
        {
            PlayerPrefs.SetInt("SoundsEnabled", 1);
        }

        if (!PlayerPrefs.HasKey("MusicsEnabled"))
        {
            PlayerPrefs.SetInt("MusicsEnabled", 1);
        }

        if (!PlayerPrefs.HasKey("GameMode"))
        {
            PlayerPrefs.SetInt("GameMode", 0);
        }

        parser.ParseXML();
    }

    private void UnlockOrgan(Robot.Organ organ, int index)
    {
        bool[] organSet = null;
        string organKey = string.Empty;
        if (organ == Robot.Organ.TORSO)
        {
            organKey = "UnlockedTorsos";
        }
        else if (organ == Robot.Organ.HEAD)
        {
            organKey = "UnlockedHeads";
        }
        else if (organ == Robot.Organ.ARM_1)
        {
            organKey = "UnlockedArms";
        }
        organSet = PlayerPrefsX.GetBoolArray(organKey);
        organSet[index] = true;
        PlayerPrefsX.SetBoolArray(organKey, organSet);
    }

    public void ChangeOrgan(Robot.Organ organ, int index)
    {
        robot.SetOrganSprite(organ, index);
    }

    /// <summary>
    /// Rebuilds the color arrays from the saved keys. The unlock sets come back in torso, head,
    /// arms order, which ShowLock and AreColorsUnlocked rely on.
    /// </summary>
    private void LoadCurrentOrgans()
    {
        currentOrganColors = new int[6];
        currentOrganColors[0] = PlayerPrefs.GetInt("ChosenTorso");
        currentOrganColors[1] = PlayerPrefs.GetInt("ChosenHead");
        currentOrganColors[2] = PlayerPrefs.GetInt("ChosenArm1");
        currentOrganColors[3] = PlayerPrefs.GetInt("ChosenArm2");
        currentOrganColors[4] = PlayerPrefs.GetInt("ChosenArm3");
        currentOrganColors[5] = PlayerPrefs.GetInt("ChosenArm4");

        unlockedOrganColors = new bool[3][];
        unlockedOrganColors[0] = PlayerPrefsX.GetBoolArray("UnlockedTorsos");
        unlockedOrganColors[1] = PlayerPrefsX.GetBoolArray("UnlockedHeads");
        unlockedOrganColors[2] = PlayerPrefsX.GetBoolArray("UnlockedArms");

        organColorsWhenPressedCustomization = new int[6];
    }

    /// <summary>
    /// Returns the live array, not a copy, so a caller's changes show up here.
    /// </summary>
    public int[] GetCurrentOrgans()
    {
        return currentOrganColors;
    }

    /// <summary>
    /// Toggles pause. It sets time scale to 0 or 1, deactivates the game panel object and shows the
    /// pause panel. It also hides the laser, the side-platform lasers and the question text. On
    /// resume, every QuestionPlatform in the scene repeats its question. Both directions clear the
    /// robot's sparkles and stop the looping sound.
    /// </summary>
    public void ClickPause()
    {
        paused = !paused;
        Time.timeScale = paused ? 0 : 1;

        ActivatePanel(groupMenu, false);
        groupGame.gameObject.SetActive(!paused);
        ActivatePanel(groupCustomization, false);
        ActivatePanel(groupPause, paused);
        ActivatePanel(groupContinue, false);
        mask.localScale = paused ? new Vector3(mask.localScale.x, 5700, mask.localScale.z) : new Vector3(mask.localScale.x, 570, mask.localScale.z);

        robot.ClearSparkles();
        laserSprite.enabled = !paused;

        if (gameMode == GameMode.TRUE_FALSE)
        {
            platformFalse.transform.Find("TrueFalseLaser/Sprite").GetComponent<SpriteRenderer>().enabled = !paused;
            platformTrue.transform.Find("TrueFalseLaser/Sprite").GetComponent<SpriteRenderer>().enabled = !paused;
        }

        laserSprite.transform.Find("QuestionText").GetComponent<TextMeshPro>().enabled = !paused;

        if (!paused)
        {
            QuestionPlatform[] platforms = FindObjectsOfType<QuestionPlatform>();
            for (int i = 0; i < platforms.Length; i++)
            {
                platforms[i].AskAgain();
            }
        }

        soundManager.PlaySound(SoundType.BUTTON_CLICK);
        soundManager.StopLoopSound();
    }

    /// <summary>
    /// For the current mode, writes the high score only when it was beaten and the last score
    /// always. It then resets the spree speed and reloads the Game scene, where Awake and Start
    /// rebuild everything from PlayerPrefs.
    /// </summary>
    public void ClickRestart()
    {
        int highScore = GetHighScore(gameMode);
        if (currentScore > highScore)
        {
            SetHighScore(gameMode, currentScore);
            PlayerPrefs.Save();
        }

        SetLastScore(gameMode, currentScore);

        ResetCorrectAnswerSpree(true);

        SceneManager.LoadScene("Game");
    }
    #endregion

    #region Language
    /// <summary>
    /// Advances the language with wrap-around (10 becomes 0), reparses the language file and
    /// redraws the menu texts.
    /// </summary>
    public void ChangeLanguage()
    {
        int language = PlayerPrefs.GetInt("Language");
        language++;
        if (language >= NUMBER_OF_LANGUAGES)
        {
            language = 0;
        }
        PlayerPrefs.SetInt("Language", language);
        parser.ParseXML();
        SetMenuTexts();

        soundManager.PlaySound(SoundType.BUTTON_CLICK);
    }

    /// <summary>
    /// Fills every localized label from parser.GetMenuElements() by fixed index, along with the
    /// high, last and total scores, the difficulty label and the hint. It also loads difficulty and
    /// difficultyLocked from PlayerPrefs and caches dialogueText, hints and the four choice-button
    /// texts. Awake must therefore call it after SetGameModeButton has set groupGameMultipleChoice.
    /// </summary>
    public void SetMenuTexts()
    {
        string[] elements = parser.GetMenuElements();
        int language = PlayerPrefs.GetInt("Language");
        // The menu shows the selected mode's high and last score, while the customization panel
        // shows all three modes and their sum.
        int highScore = GetHighScore(gameMode);
        int totalHighScore = GetHighScore(GameMode.CLASSIC) + GetHighScore(GameMode.MULTIPLE_CHOICE) + GetHighScore(GameMode.TRUE_FALSE);
        int lastScore = GetLastScore(gameMode);

        TextMeshProUGUI scoreText = groupMenu.transform.Find("HighScore").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI lastText = groupMenu.transform.Find("LastScore").GetComponent<TextMeshProUGUI>();
        scoreText.text = elements[0] + ":\n" + highScore;
        lastText.text = elements[1] + ":\n" + lastScore;

        TextMeshProUGUI scoreTotalText = groupCustomization.transform.Find("HighScoreTotal").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI scoreClassicText = groupCustomization.transform.Find("HighScoreClassic").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI scoreMultipleChoiceText = groupCustomization.transform.Find("HighScoreMultipleChoice").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI scoreTrueFalseText = groupCustomization.transform.Find("HighScoreTrueFalse").GetComponent<TextMeshProUGUI>();

        scoreTotalText.text = elements[26] + "\n" + totalHighScore;
        scoreClassicText.text = elements[22] + " " + elements[12] + "\n" + GetHighScore(GameMode.CLASSIC);
        scoreMultipleChoiceText.text = elements[23] + " " + elements[12] + "\n" + GetHighScore(GameMode.MULTIPLE_CHOICE);
        scoreTrueFalseText.text = elements[24] + " " + elements[12] + "\n" + GetHighScore(GameMode.TRUE_FALSE);

        TextMeshProUGUI gamemodeTitle = groupMenu.transform.Find("GameModes/Title").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI classicExplanation = groupMenu.transform.Find("GameModes/ClassicModeButton/Explanation").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI multipleChoiceExplanation = groupMenu.transform.Find("GameModes/MultipleChoiceButton/Explanation").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI trueFalseExplanation = groupMenu.transform.Find("GameModes/TrueFalseButton/Explanation").GetComponent<TextMeshProUGUI>();

        gamemodeTitle.text = elements[21];
        classicExplanation.text = elements[22];
        multipleChoiceExplanation.text = elements[23];
        trueFalseExplanation.text = elements[24];

        TextMeshProUGUI title = groupMenu.transform.Find("Operations/Title").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI summationExplanation = groupMenu.transform.Find("Operations/Summation/ExplanationSummation").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI subtractionExplanation = groupMenu.transform.Find("Operations/Subtraction/ExplanationSubtraction").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI multiplicationExplanation = groupMenu.transform.Find("Operations/Multiplication/ExplanationMultiplication").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI divisionExplanation = groupMenu.transform.Find("Operations/Division/ExplanationDivision").GetComponent<TextMeshProUGUI>();

        title.text = elements[25];
        summationExplanation.text = elements[2];
        subtractionExplanation.text = elements[3];
        multiplicationExplanation.text = elements[4];
        divisionExplanation.text = elements[5];

        // Because the value is re-read here, a mode or language change also resets the in-memory
        // difficulty to the saved value.
        difficulty = PlayerPrefs.GetInt("Difficulty");

        difficultyLocked = PlayerPrefs.GetInt("DifficultyLock") == 1 ? true : false;

        difficultyExtraText = " " + (difficultyLocked ? elements[8] : elements[7]);

        difficultySliderText = groupMenu.transform.Find("DifficultySlider/Text").GetComponent<TextMeshProUGUI>();
        difficultySliderText.text = elements[6] + ": " + difficulty + difficultyExtraText;

        TextMeshProUGUI robotPanelTitle = groupMenu.transform.Find("RobotPanel/Title").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI robotCustomizationTitle = groupCustomization.transform.Find("Title").GetComponent<TextMeshProUGUI>();
        robotPanelTitle.text = elements[9];
        robotCustomizationTitle.text = elements[9];

        TextMeshProUGUI adsTitle = groupCustomization.transform.Find("WatchAds/AdsExplanation").GetComponent<TextMeshProUGUI>();
        // Its "*" placeholder is replaced with the current unlock threshold.
        adsTitle.text = elements[10];
        int newStars = PlayerPrefs.GetInt("NewColorPoint");
        adsTitle.text = adsTitle.text.Replace("*", newStars.ToString());

        TextMeshProUGUI adsRemoveTitle = groupCustomization.transform.Find("RemoveAdsButton/Explanation").GetComponent<TextMeshProUGUI>();
        adsRemoveTitle.text = elements[11];

        TextMeshProUGUI languageButtonText = groupMenu.transform.Find("LanguageButton").GetComponent<TextMeshProUGUI>();
        // The stored Language value is the index into the parser's language names.
        languageButtonText.text = parser.GetLanguageNames()[language];

        TextMeshProUGUI difficultyText = groupGame.transform.Find("Difficulty").GetComponent<TextMeshProUGUI>();
        difficultyText.text = elements[6] + ":\n" + difficulty;

        TextMeshProUGUI scoreTextGame = groupGame.transform.Find("Score").GetComponent<TextMeshProUGUI>();
        scoreTextGame.text = elements[12] + ":\n" + currentScore;

        TextMeshProUGUI leaderboardTitle = groupMenu.transform.Find("LeaderboardButton").GetComponent<TextMeshProUGUI>();
        leaderboardTitle.text = parser.GetMenuElements()[15];

        dialogueText = groupMenu.transform.Find("RobotPanel/Dialogue").GetComponent<TextMeshProUGUI>();
        hints = parser.GetHints();
        // currentHint is 0 on the first call and keeps the last random hint after a language
        // change.
        dialogueText.text = hints[currentHint];

        TextMeshProUGUI deleteButtonClassicText = groupGame.transform.Find("ClassicMode/DeleteButton/Text").GetComponent<TextMeshProUGUI>();
        deleteButtonClassicText.text = parser.GetMenuElements()[20];

        // CheckMultipleChoiceAnswer parses the player's choice back from these texts.
        choiceButtonTexts = new TextMeshProUGUI[4];
        choiceButtonTexts[0] = groupGameMultipleChoice.transform.Find("Choice-1/Text").GetComponent<TextMeshProUGUI>();
        choiceButtonTexts[1] = groupGameMultipleChoice.transform.Find("Choice-2/Text").GetComponent<TextMeshProUGUI>();
        choiceButtonTexts[2] = groupGameMultipleChoice.transform.Find("Choice-3/Text").GetComponent<TextMeshProUGUI>();
        choiceButtonTexts[3] = groupGameMultipleChoice.transform.Find("Choice-4/Text").GetComponent<TextMeshProUGUI>();
    }
    #endregion

    #region Game Mode

    /// <summary>
    /// Loads the saved mode and passes it to the robot's animator. It highlights that mode's menu
    /// button in white and the others in gray, and activates only that mode's in-game control
    /// group. It also shows the robot parts the mode uses: the seat for multiple choice, both
    /// platforms for true/false, neither for classic. The robot is looked up here because this runs
    /// in Awake, before Start.
    /// </summary>
    private void SetGameModeButton()
    {
        gameMode = (GameMode)PlayerPrefs.GetInt("GameMode");

        robot = FindObjectOfType<Robot>();
        robot.GetComponent<Animator>().SetInteger("GameMode", (int)gameMode);

        groupGameClassic = groupGame.transform.Find("ClassicMode").GetComponent<CanvasGroup>();
        groupGameMultipleChoice = groupGame.transform.Find("MultipleChoiceMode").GetComponent<CanvasGroup>();
        groupGameTrueFalse = groupGame.transform.Find("TrueFalseMode").GetComponent<CanvasGroup>();

        if (gameMode == GameMode.CLASSIC)
        {
            groupMenu.transform.Find("GameModes/ClassicModeButton").GetComponent<Image>().color = Color.white;
            groupMenu.transform.Find("GameModes/MultipleChoiceButton").GetComponent<Image>().color = Color.gray;
            groupMenu.transform.Find("GameModes/TrueFalseButton").GetComponent<Image>().color = Color.gray;
            ActivatePanel(groupGameClassic, true);
            ActivatePanel(groupGameMultipleChoice, false);
            ActivatePanel(groupGameTrueFalse, false);

            robot.transform.Find("Platform-1").GetComponent<SpriteRenderer>().enabled = false;
            robot.transform.Find("Platform-1/BoxBackground").GetComponent<SpriteRenderer>().enabled = false;

            robot.transform.Find("Platform-2").GetComponent<SpriteRenderer>().enabled = false;
            robot.transform.Find("Platform-2/BoxBackground").GetComponent<SpriteRenderer>().enabled = false;

            robot.transform.Find("Seat").GetComponent<SpriteRenderer>().enabled = false;
            robot.transform.Find("Seat/BoxBackground").GetComponent<SpriteRenderer>().enabled = false;
        }
        else if (gameMode == GameMode.MULTIPLE_CHOICE)
        {
            groupMenu.transform.Find("GameModes/ClassicModeButton").GetComponent<Image>().color = Color.gray;
            groupMenu.transform.Find("GameModes/MultipleChoiceButton").GetComponent<Image>().color = Color.white;
            groupMenu.transform.Find("GameModes/TrueFalseButton").GetComponent<Image>().color = Color.gray;
            ActivatePanel(groupGameClassic, false);
            ActivatePanel(groupGameMultipleChoice, true);
            ActivatePanel(groupGameTrueFalse, false);

            robot.transform.Find("Platform-1").GetComponent<SpriteRenderer>().enabled = false;
            robot.transform.Find("Platform-1/BoxBackground").GetComponent<SpriteRenderer>().enabled = false;

            robot.transform.Find("Platform-2").GetComponent<SpriteRenderer>().enabled = false;
            robot.transform.Find("Platform-2/BoxBackground").GetComponent<SpriteRenderer>().enabled = false;

            robot.transform.Find("Seat").GetComponent<SpriteRenderer>().enabled = true;
            robot.transform.Find("Seat/BoxBackground").GetComponent<SpriteRenderer>().enabled = true;
        }
        else if (gameMode == GameMode.TRUE_FALSE)
        {
            groupMenu.transform.Find("GameModes/ClassicModeButton").GetComponent<Image>().color = Color.gray;
            groupMenu.transform.Find("GameModes/MultipleChoiceButton").GetComponent<Image>().color = Color.gray;
            groupMenu.transform.Find("GameModes/TrueFalseButton").GetComponent<Image>().color = Color.white;
            ActivatePanel(groupGameClassic, false);
            ActivatePanel(groupGameMultipleChoice, false);
            ActivatePanel(groupGameTrueFalse, true);

            robot.transform.Find("Platform-1").GetComponent<SpriteRenderer>().enabled = true;
            robot.transform.Find("Platform-1/BoxBackground").GetComponent<SpriteRenderer>().enabled = true;

            robot.transform.Find("Platform-2").GetComponent<SpriteRenderer>().enabled = true;
            robot.transform.Find("Platform-2/BoxBackground").GetComponent<SpriteRenderer>().enabled = true;
            
            robot.transform.Find("Seat").GetComponent<SpriteRenderer>().enabled = false;
            robot.transform.Find("Seat/BoxBackground").GetComponent<SpriteRenderer>().enabled = false;
        }
    }
    #endregion

    #region Calculations
    /// <summary>
    /// Keeps the color and sets only alpha, so 0 makes the overlay transparent and 1 opaque.
    /// </summary>
    public void SetRedMask(float ratio)
    {
        redMask2.color = new Color(redMask2.color.r, redMask2.color.g, redMask2.color.b, ratio);
    }

    public int GetCorrectAnswersSpree()
    {
        return correctAnswerSpree;
    }

    public int GetScore()
    {
        return currentScore;
    }
    #endregion

    #region Leaderboard
    public void ClickLeaderboardButton()
    {
        leaderboard.ShowLeaderboard();
    }

    public void ClickAchievementButton()
    {
        leaderboard.showAchievements();
    }
    #endregion

    /// <summary>
    /// Clears the whole typed answer at once, not one digit.
    /// </summary>
    public void ClickDeleteButton()
    {
        if (answerText.text.Length > 0)
        {
            answerText.text = string.Empty;
        }

        soundManager.PlaySound(SoundType.BUTTON_CLICK);
    }

    /// <summary>
    /// Matches exact counts, so each spree achievement is reported once per spree, when the
    /// uncapped counter reaches 5, 20, 50 or 100.
    /// </summary>
    private void DetectSpreeAchievement()
    {
        if (correctAnswerSpreeForAchievements == 5)
        {
            leaderboard.ReportAchievementProgress("LASER_MATH_SPREE_5", 1, 1);
        }
        else if (correctAnswerSpreeForAchievements == 20)
        {
            leaderboard.ReportAchievementProgress("LASER_MATH_SPREE_20", 1, 1);
        }
        else if (correctAnswerSpreeForAchievements == 50)
        {
            leaderboard.ReportAchievementProgress("LASER_MATH_SPREE_50", 1, 1);
        }
        else if (correctAnswerSpreeForAchievements == 100)
        {
            leaderboard.ReportAchievementProgress("LASER_MATH_SPREE_100", 1, 1);
        }
    }

    /// <summary>
    /// The thresholds are cumulative: a saved high score of 20000 reports both the 1000 and the
    /// 15000 achievement. Only the selected mode's high score counts.
    /// </summary>
    private void DetectScoreAchievement()
    {
        int score = GetHighScore(gameMode);
        if (score >= 1000)
        {
            leaderboard.ReportAchievementProgress("LASER_MATH_1000", 1, 1);
        }

        if (score >= 15000)
        {
            leaderboard.ReportAchievementProgress("LASER_MATH_15000", 1, 1);
        }
        if (score >= 50000)
        {
            leaderboard.ReportAchievementProgress("LASER_MATH_50000", 1, 1);
        }
        if (score >= 100000)
        {
            leaderboard.ReportAchievementProgress("LASER_MATH_CALCULATOR", 1, 1);
        }
    }

    /// <summary>
    /// Reported only when all six selected colors differ. Every ordered pair of slots is compared,
    /// so one shared color anywhere blocks it.
    /// </summary>
    private void DetectColorfulAchievement()
    {
        bool achievementUnlocked = true;
        for (int i = 0; i < currentOrganColors.Length; i++)
        {
            for (int j = 0; j < currentOrganColors.Length; j++)
            {
                if (currentOrganColors[i] == currentOrganColors[j] && i != j)
                {
                    achievementUnlocked = false;
                }
            }
        }
        if (achievementUnlocked)
        {
            leaderboard.ReportAchievementProgress("LASER_MATH_COLORFUL", 1, 1);
        }
    }

    public TextMeshProUGUI[] GetChoiceButtonsTexts()
    {
        return choiceButtonTexts;
    }

    /// <summary>
    /// GameObject.Find only returns active objects, so each of these buttons must be active when
    /// Start runs.
    /// </summary>
    private void ManageAndroidStuff()
    {
        GameObject.Find("LeaderboardButton").SetActive(false);
        GameObject.Find("RefreshButton").SetActive(false);
        GameObject.Find("AchievementButton").SetActive(false);
    }

    /// <summary>
    /// Offers the continue panel only when an extra-life ad is ready or ads are removed, and
    /// freezes time while it is shown. The ad icon on the button is hidden when ads are removed.
    /// </summary>
    public void AskToContinue()
    {
        bool adReady = adManager.IsExtraLifeAdReady();
        bool adsRemoved = PlayerPrefs.GetInt("AdsRemoved") == 1 ? true : false;
        if (adReady || adsRemoved)
        {
            ActivatePanel(groupContinue, true);
            Time.timeScale = 0;
            Button continueButton = groupContinue.transform.Find("ContinueButton").GetComponent<Button>();
            Image adsIcon = continueButton.transform.Find("AdsIcon").GetComponent<Image>();
            adsIcon.enabled = !adsRemoved;
            continueButton.interactable = true;
        }
    }

    /// <summary>
    /// With ads removed, the extra life is granted at once; otherwise only the ad is requested
    /// here.
    /// </summary>
    public void ClickContinueWithExtraLife()
    {
        bool adsRemoved = PlayerPrefs.GetInt("AdsRemoved") == 1 ? true : false;

        if (adsRemoved)
        {
            ContinueWithExtraLifeSuccessful();
        }
        else
        {
            adManager.ShowExtraLifeAd();
        }
    }

    /// <summary>
    /// Resumes time, closes the panel and solves the current question in the way the mode requires.
    /// </summary>
    public void ContinueWithExtraLifeSuccessful()
    {
        Time.timeScale = 1;
        ActivatePanel(groupContinue, false);
        Debug.Log(gameMode);
        if (gameMode == GameMode.CLASSIC)
        {
            // Picks the platform with the largest y and types its answer, so CheckClassicAnswers
            // scores it like a player answer, spree bonus included. With platforms at y 3 and y 7,
            // the one at 7 is chosen.
            float highestHeight = -9999;
            int index = 0;
            for (int i = 0; i < questionPlatforms.Count; i++)
            {
                if (questionPlatforms[i].transform.position.y > highestHeight)
                {
                    index = i;
                    highestHeight = questionPlatforms[i].transform.position.y;
                }
            }
            answerText.text = questionPlatforms[index].GetAnswer().ToString();
            CheckClassicAnswers();
        }
        else if (gameMode == GameMode.MULTIPLE_CHOICE)
        {
            // One immediate extra-life answer plus five more at 0.15 s steps up to 0.75 s, six in
            // all. Each one that runs while the head is not flying adds 1 point, pulls the laser
            // by 1.5 and asks a new question, up to 9 in total.
            CheckMultipleChoiceAnswer(-1);
            Invoke("CheckMultipleChoiceAnswerDelayedForExtraLife", 0.15f);
            Invoke("CheckMultipleChoiceAnswerDelayedForExtraLife", 0.15f * 2);
            Invoke("CheckMultipleChoiceAnswerDelayedForExtraLife", 0.15f * 3);
            Invoke("CheckMultipleChoiceAnswerDelayedForExtraLife", 0.15f * 4);
            Invoke("CheckMultipleChoiceAnswerDelayedForExtraLife", 0.15f * 5);
        }
        else if (gameMode == GameMode.TRUE_FALSE)
        {
            // The extra-life path pulls the laser by 3 and spawns a new question. The robot is
            // then healed and aimed back at the true side.
            CheckAnswerTrueFalse(false, true);
            robot.Heal();
            robot.SetTarget(platformTrue.transform, true);
        }
    }

    private void CheckMultipleChoiceAnswerDelayedForExtraLife()
    {
        CheckMultipleChoiceAnswer(-1);
    }

    /// <summary>
    /// Resumes time and hides the panel without granting anything.
    /// </summary>
    public void ClickDeclineToContinueWithExtraLife()
    {
        Time.timeScale = 1;
        ActivatePanel(groupContinue, false);
    }
}
