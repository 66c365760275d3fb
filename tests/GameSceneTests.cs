/*
 * Runs the Game scene through the TestGame helpers. xUnit makes a new instance for each test, so
 * Start runs once per test. Commands go through Do, as a handler name with arguments or as "frames
 * N", "slider N" and "key Escape". The tests then check on-screen text, sprites, CanvasGroup
 * alphas, PlayerPrefs keys and the engine's event log. Text, Sprite and LockShown read scene
 * objects by path, so the tests depend on the scene's object names. After ClickRestart or a fresh
 * Start, an earlier GameManager reference can compare false as a destroyed object.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// The game as the start runs it: the Game scene, driven by the calls that taps make and by frames.
/// </summary>
public class GameSceneTests
{
    /// <summary>
    /// This holds the manager of this test's run; after a reload it is destroyed and converts to
    /// false, which is what the restart test checks.
    /// </summary>
    private readonly GameManager gameManager = Start();

    /// <summary>
    /// GameObject.Find gives null for a path with no active object, so a wrong or hidden path
    /// throws here rather than returning a name.
    /// </summary>
    private static string Sprite(string path)
    {
        return GameObject.Find(path).GetComponent<Image>().sprite.name;
    }

    /// <summary>
    /// A lock counts as shown by its Image's enabled flag, not by whether its GameObject is active.
    /// </summary>
    private static bool LockShown(string panel)
    {
        return GameObject.Find("Canvas/Customization/RobotPanel/" + panel + "/Lock").GetComponent<Image>().enabled;
    }

    [Fact]
    public void StartShowsTheMenuInEnglishAndTheRateBox()
    {
        // Screen gives visible text as "path: text" lines with each line break shown as " | ", so
        // "High Score: | 0" is the "High Score:\n" + score label at 0.
        System.Collections.Generic.List<string> screen = Program.Screen();

        Assert.Contains("Canvas/Menu/HighScore: High Score: | 0", screen);
        Assert.Contains("Canvas/Menu/LastScore: Last Score: | 0", screen);
        Assert.Contains("Canvas/Menu/Operations/Division/ExplanationDivision: Division", screen);
        Assert.Contains("Canvas/Menu/GameModes/TrueFalseButton/Explanation: True / False", screen);
        Assert.Contains("Canvas/Menu/DifficultySlider/Text: Difficulty: 8 (increasing)", screen);
        Assert.Contains("rate box: Rate Us | Do you enjoy the game? Please take a moment to rate it. | Rate | Later", screen);
        string[] hints = Object.FindObjectOfType<XMLParser>().GetHints();
        // The robot's dialogue opens on the first hint the XML parser yields.
        Assert.Equal(hints[0], Text("Canvas/Menu/RobotPanel/Dialogue"));
        Assert.DoesNotContain(screen, line => line.StartsWith("Canvas/Game"));

        // The 1500 frames that a later test calls 25 s give 60 frames a second, so 480 frames are
        // 8 s; by then the dialogue has moved on to one of the next six hints.
        Do("frames 480");
        Assert.Contains(Text("Canvas/Menu/RobotPanel/Dialogue"), hints.Skip(1).Take(6));
    }

    [Fact]
    public void ModeChangeShowsThatModesPanelAndIsKept()
    {
        // Mode 2 is true/false: its button goes white, the classic button grey, its game panel
        // gets alpha 1 and the classic one 0, and Platform-1's sprite is shown.
        Do("ClickChangeGameMode 2");

        Assert.Equal(2, PlayerPrefs.GetInt("GameMode"));
        Assert.Equal(Color.white, GameObject.Find("Canvas/Menu/GameModes/TrueFalseButton").GetComponent<Image>().color);
        Assert.Equal(Color.gray, GameObject.Find("Canvas/Menu/GameModes/ClassicModeButton").GetComponent<Image>().color);
        Assert.Equal(1, GameObject.Find("Canvas/Game/TrueFalseMode").GetComponent<CanvasGroup>().alpha);
        Assert.Equal(0, GameObject.Find("Canvas/Game/ClassicMode").GetComponent<CanvasGroup>().alpha);
        Assert.True(GameObject.Find("Robot/Platform-1").GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void OperationTogglesKeepTheLastOneOnAndOnlyItIsAsked()
    {
        Do("ClickCalculationButton 0");
        Do("ClickCalculationButton 1");
        Do("ClickCalculationButton 2");
        Do("ClickCalculationButton 3");

        // After one tap on each operation, only Division is stored as 1; switched-off operations
        // fade to alpha 0.6 while Division stays at full alpha.
        Assert.Equal(new[] { 0, 0, 0, 1 }, new[] { "Summation", "Subtraction", "Multiplication", "Division" }.Select(PlayerPrefs.GetInt));
        Assert.Equal(0.6f, GameObject.Find("Canvas/Menu/Operations/Summation").GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1f, GameObject.Find("Canvas/Menu/Operations/Division").GetComponent<CanvasGroup>().alpha);
        Do("ClickStart");
        // 190 frames after the start are enough for the first question box to appear; its text
        // must contain the division sign, since Division is the only operation left on.
        Do("frames 190");
        Assert.Contains("÷", Object.FindObjectOfType<QuestionPlatform>().transform.Find("Text").GetComponent<TMPro.TextMeshPro>().text);
    }

    [Theory]
    [InlineData(false, "Difficulty: 12 (increasing)", "Difficulty:\n13")]
    [InlineData(true, "Difficulty: 12 (locked)", "Difficulty:\n12")]
    public void DifficultyFollowsTheSliderAndRisesEveryTwentySecondsUnlessLocked(bool locked, string menuText, string gameText)
    {
        // The menu label names the slider value and whether it will rise, and the value is stored
        // under Difficulty.
        Do("slider 12");
        if (locked)
        {
            Do("ClickLockDifficultyButton");
        }
        Assert.Equal(menuText, Text("Canvas/Menu/DifficultySlider/Text"));
        Assert.Equal(locked ? "locked" : "unlocked", Sprite("Canvas/Menu/DifficultySlider/LockButton"));
        Assert.Equal(12, PlayerPrefs.GetInt("Difficulty"));

        // Right answers in multiple choice keep the laser away for the 25 s this takes.
        Do("ClickChangeGameMode 1");
        Do("ClickStart");
        // Five rounds of 300 frames are 25 s. In each round the platform's answer is read and the
        // choice button whose text matches it is tapped.
        for (int i = 0; i < 5; i++)
        {
            Do("frames 300");
            int answer = Object.FindObjectOfType<QuestionPlatform>().GetAnswer();
            Do("ClickMultipleChoiceButton " + System.Array.FindIndex(gameManager.GetChoiceButtonsTexts(), t => t.text == answer.ToString()));
        }
        // 25 s covers one twenty-second step, so the unlocked run shows 12 + 1 = 13 while the
        // locked run stays at 12.
        Assert.Equal(gameText, Text("Canvas/Game/Difficulty"));
    }

    [Fact]
    public void SoundAndMusicTogglesMuteAndShowTheirIconsAfterAReload()
    {
        Do("ClickSoundButton");
        Do("ClickMusicButton");
        SoundManager soundManager = Object.FindObjectOfType<SoundManager>();
        // The sound button mutes both the effect player and the loop player; the music button
        // mutes the music player.
        Assert.Equal((true, true, true), (soundManager.soundPlayer.mute, soundManager.loopPlayer.mute, soundManager.musicPlayer.mute));
        Assert.Equal(("sound off", "music off"), (Sprite("Canvas/Menu/SoundButton"), Sprite("Canvas/Menu/MusicButton")));

        // The reload destroys the scene's GameManager, so the held reference turns false, and the
        // icons drawn afterwards come from the stored settings.
        Do("ClickRestart");

        Assert.False(gameManager);
        Assert.Equal(("sound off", "music off"), (Sprite("Canvas/Menu/SoundButton"), Sprite("Canvas/Menu/MusicButton")));
        Do("ClickMusicButton");
        Assert.Equal("music on", Sprite("Canvas/Menu/MusicButton"));
        Assert.False(Object.FindObjectOfType<SoundManager>().musicPlayer.mute);
    }

    [Theory]
    [InlineData("ClickPause")]
    [InlineData("key Escape")]
    public void PauseFreezesAndHidesTheGameAndResumeAsksAgain(string command)
    {
        Do("ClickChangeGameMode 1");
        Do("ClickStart");
        QuestionPlatform platform = Object.FindObjectOfType<QuestionPlatform>();
        TMPro.TextMeshPro question = platform.transform.Find("Text").GetComponent<TMPro.TextMeshPro>();
        string asked = question.text;

        // Pausing sets the time scale to 0, shows the pause group, deactivates the game group and
        // hides the laser.
        Do(command);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, gameManager.groupPause.alpha);
        Assert.False(gameManager.groupGame.gameObject.activeSelf);
        Assert.False(gameManager.laserSprite.enabled);
        // The question is blanked while paused, so the check after resuming proves that the same
        // question is written again.
        question.text = string.Empty;

        Do(command);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, gameManager.groupPause.alpha);
        Assert.True(gameManager.groupGame.gameObject.activeSelf);
        Assert.Equal(asked, question.text);
    }

    [Fact]
    public void CustomizationLocksColorsUntilCancelledAndBackSavesThem()
    {
        Do("ClickCustomizationPanel");
        Assert.Equal(1, gameManager.groupCustomization.alpha);
        // Before any choice is made, no lock icon or cancel marker is on screen.
        Assert.DoesNotContain(Program.Screen(), line => line.EndsWith("[lock]") || line.Contains("[cancel]"));

        // Index 0 is the torso. Stepping right picks a locked torso, which shows its lock,
        // switches the play button off and brings up the ads panel.
        Do("ClickRightOrganArrow 0");
        Assert.True(LockShown("PanelTorso"));
        Assert.Contains("Canvas/Customization/PlayButton: [play] (off)", Program.Screen());
        Assert.Equal(1, GameObject.Find("Canvas/Customization/WatchAds").GetComponent<CanvasGroup>().alpha);
        // Escape with a locked colour chosen saves nothing, so ChosenTorso stays 0.
        Do("key Escape");
        Assert.Equal(0, PlayerPrefs.GetInt("ChosenTorso"));

        // Cancelling puts back the unlocked robot1 torso and hides the lock.
        Do("ClickCancelCustomization");
        Assert.False(LockShown("PanelTorso"));
        Assert.Equal("robot1 torso", GameObject.Find("Robot/Torso").GetComponent<SpriteRenderer>().sprite.name);

        // Stepping left from head 0 shows "robot10 head", so the choice wraps to the end of the
        // list, and that head is locked.
        Do("ClickLeftOrganArrow 1");
        Assert.Equal("robot10 head", GameObject.Find("Robot/Head").GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(LockShown("PanelHead"));
        // Right on the head returns it to head 0; right then left on index 2 ends on an unlocked
        // arm.
        Do("ClickRightOrganArrow 1");
        Do("ClickRightOrganArrow 2");
        Do("ClickLeftOrganArrow 2");
        Assert.False(LockShown("PanelArm1"));

        // With every choice unlocked, Escape saves them: ChosenHead is 0 and a ChosenArm4 key now
        // exists.
        Do("key Escape");
        Assert.Equal(0, PlayerPrefs.GetInt("ChosenHead"));
        Assert.True(PlayerPrefs.HasKey("ChosenArm4"));
    }

    [Fact]
    public void PointsUnlockTheChosenColorAndRaiseTheThreshold()
    {
        // The score is written before the reload so that the customization panel reads 2500 and
        // offers the unlock button for the locked torso.
        PlayerPrefs.SetInt("HighScoreMultipleChoice", 2500);
        Do("ClickRestart");
        Do("ClickCustomizationPanel");
        Do("ClickRightOrganArrow 0");
        Assert.Contains("Canvas/Customization/WatchAds/UnlockButton: [unlock]", Program.Screen());

        Do("ClickUnlockButton");

        Assert.True(PlayerPrefsX.GetBoolArray("UnlockedTorsos")[1]);
        Assert.False(LockShown("PanelTorso"));
        // Unlocking raises the threshold to 6000; with the score still 2500, the unlock button
        // stops being interactable.
        Assert.Equal(6000, PlayerPrefs.GetInt("NewColorPoint"));
        Assert.Contains("6000", GameObject.Find("Canvas/Customization/WatchAds/AdsExplanation").GetComponent<TMPro.TMP_Text>().text);
        Assert.False(GameObject.Find("Canvas/Customization/WatchAds/UnlockButton").GetComponent<Button>().interactable);
    }

    [Theory]
    [InlineData(ShowResult.Finished, true)]
    [InlineData(ShowResult.Skipped, false)]
    public void ARewardedAdUnlocksTheChosenColorOnlyWhenWatchedToTheEnd(ShowResult result, bool unlocked)
    {
        // The ad's result is set before the tap. Only Finished unlocks head 1, and either way time
        // runs at scale 1 again afterwards.
        Advertisement.Result = result;
        Do("ClickCustomizationPanel");
        Do("ClickRightOrganArrow 1");

        Do("ClickWatchAds");

        Assert.Contains("ad: rewardedVideo", Engine.Events);
        Assert.Equal(unlocked, PlayerPrefsX.GetBoolArray("UnlockedHeads")[1]);
        Assert.Equal(!unlocked, LockShown("PanelHead"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ClassicRoundScoresHooksBurnsAndEndsWithTheHighScoreShown()
    {
        Do("ClickStart");
        // After 190 frames the first box exists, and 30 frames later it must have moved down.
        Do("frames 190");
        QuestionPlatform box = Object.FindObjectOfType<QuestionPlatform>();
        float spawnY = box.transform.position.y;
        Do("frames 30");
        Assert.True(box.transform.position.y < spawnY);

        int answer = box.GetAnswer();
        // (answer + 1) % 10 never equals answer % 10, so this digit is always wrong; for example,
        // answer 9 gives 0. It is typed only to test that delete clears it.
        Do("PressNumber " + (answer + 1) % 10);
        Assert.NotEmpty(Text("Canvas/Game/AnswerText"));
        Do("ClickDeleteButton");
        Assert.Empty(Text("Canvas/Game/AnswerText"));

        // Typing the right answer raises the score above 0, updates the score label and plays a
        // jump sound.
        Type(answer);
        int score = gameManager.GetScore();
        Assert.True(score > 0);
        Assert.Equal("Score:\n" + score, Text("Canvas/Game/Score"));
        Assert.Contains(Engine.Events, e => e.StartsWith("sound: jump"));
        Do("frames 90");
        Transform robot = GameObject.Find("Robot").transform;
        // 90 frames after the jump, the robot must stand 0.3 to 1 unit above the box it hooked.
        Assert.InRange(robot.position.y - box.transform.position.y, 0.3f, 1f);

        // Until steps frames until the continue panel shows. The round ends in a burn that shrinks
        // the torso below 0.14 in y and freezes time.
        Until(() => gameManager.groupContinue.alpha == 1);
        Assert.Contains("sound: burn", Engine.Events);
        Assert.True(GameObject.Find("Robot/Torso").transform.localScale.y < 0.14f);
        Assert.Equal(0, Time.timeScale);
        Do("ClickDeclineToContinueWithExtraLife");

        // Declining ends the run and reloads the menu, where the classic high score and the last
        // score both equal this round's score.
        Until(() => !gameManager);
        Assert.Equal(score, PlayerPrefs.GetInt("HighScoreClassic"));
        Assert.Equal("High Score:\n" + score, Text("Canvas/Menu/HighScore"));
        Assert.Equal("Last Score:\n" + score, Text("Canvas/Menu/LastScore"));
    }

    [Fact]
    public void ASkippableAdShowsAtARoundStartAfterNinetySecondsUnlessAdsWereRemoved()
    {
        Do("ClickStart");
        // No skippable video plays at the very first start.
        Assert.DoesNotContain("ad: video", Engine.Events);

        // Start begins a new run; 5460 frames at 60 a second are 91 s, just past ninety seconds,
        // so the next start shows a video.
        Start();
        Do("frames 5460");
        Do("ClickStart");
        Assert.Contains("ad: video", Engine.Events);

        Start();
        // With AdsRemoved set, the same wait brings no video.
        PlayerPrefs.SetInt("AdsRemoved", 1);
        Do("frames 5460");
        Do("ClickStart");
        Assert.DoesNotContain("ad: video", Engine.Events);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void ExtraLifeContinuesTheGameInEachMode(int mode)
    {
        Do("ClickChangeGameMode " + mode);
        Do("ClickStart");
        Until(() => gameManager.groupContinue.alpha == 1);
        int score = gameManager.GetScore();

        // Continuing plays the extralifevideo ad; 60 frames later the panel is hidden again and
        // time runs.
        Do("ClickContinueWithExtraLife");
        Do("frames 60");

        Assert.Contains("ad: extralifevideo", Engine.Events);
        Assert.Equal(0, gameManager.groupContinue.alpha);
        Assert.NotEqual(0, Time.timeScale);
        // In mode 1, multiple choice, the score must be at least 6 above its value when the panel
        // showed; in the other modes it must not have dropped.
        int[] extraPoints = { 0, 6, 0 };
        Assert.True(gameManager.GetScore() >= score + extraPoints[mode]);
        // 300 frames later the game is still running and the robot's head is not flying.
        Do("frames 300");
        Assert.True(gameManager);
        Assert.False(Object.FindObjectOfType<Robot>().isHeadFlying());
    }
}
