// The Game scene, as the host makes it: the scene file itself is not written. This class makes
// the objects that the game's scripts find by name, path and type, and sets the fields that the
// scene's inspector would set. Art and sound are blank placeholders: named sprites and clips.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Game scene in code. Every object below the top level is reached through At with a
/// slash path, so two calls with one path, as in ButtonAt or the GameModes buttons, land on the
/// same object instead of making a twin.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Register stores Create under this key, and Program.Main loads the scene with the same
    /// constant, so one rename changes both sides.
    /// </summary>
    public const string NAME = "Game";
    // Question platforms are not on Default, so the robot does not burn on them.
    private const int LAYER_PLATFORMS = 8;
    /// <summary>
    /// One clip per digit 0 to 9; CreateSoundManager sizes the numbers array with it, so index i
    /// holds the clip for digit i.
    /// </summary>
    private const int NUMBER_OF_DIGITS = 10;

    public static void Register()
    {
        // Create is handed over, not called: the objects appear only when Engine loads the scene
        // by NAME, which Program.Main does right after Register.
        Engine.AddScene(NAME, Create);
    }

    private static void Create()
    {
        // The MainCamera tag is what lets Camera.main find this camera; QuestionPlatform.Update
        // reads Camera.main's position and orthographicSize to tell when a falling box has left
        // the view.
        GameObject mainCamera = new GameObject("Main Camera") { tag = "MainCamera" };
        // Same x and y as the robot, which CreateRobot places at (0, 5, 0).
        mainCamera.transform.position = new Vector3(0, 5, -10);
        mainCamera.AddComponent<Camera>();

        new GameObject("XMLParser").AddComponent<XMLParser>();
        CreateSoundManager();
        new GameObject("AdManager").AddComponent<AdManager>();
        new GameObject("Leaderboard").AddComponent<Leaderboard>();
        new GameObject("Purchasor").AddComponent<Purchasor>();

        // One floating text template is built here and the same object is given to both the robot
        // and the laser.
        GameObject floatingText = Engine.Prefab(CreateFloatingText);
        CreateRobot(floatingText);
        // The laser's SpriteRenderer comes back from CreateLaser so GameManager can be given it as
        // laserSprite without a search.
        SpriteRenderer laserSprite = CreateLaser(floatingText);
        new GameObject("Mask").transform.localScale = new Vector3(1, 570, 1);
        new GameObject("LaserMask");

        // Every panel below is a child of this canvas; Program's Alpha takes the lowest
        // CanvasGroup alpha up the parents, so a panel at alpha 0 hides all of its children from
        // the screen print.
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Animator>();
        canvas.AddComponent<CanvasScaler>();

        // GameManager must exist before CreateMenu, because the difficulty slider's listener holds
        // a reference to it.
        GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        gameManager.laserSprite = laserSprite;
        gameManager.groupMenu = CreateMenu(canvas, gameManager);
        gameManager.groupGame = CreateGame(canvas);
        gameManager.groupCustomization = CreateCustomization(canvas);
        gameManager.groupContinue = Panel(canvas, "Continue");
        // ButtonAt puts the "continue" image and a Button on one object, and AdsIcon is then made
        // as a child of that button.
        Button continueButton = ButtonAt(gameManager.groupContinue.gameObject, "ContinueButton", "continue");
        ImageAt(continueButton.gameObject, "AdsIcon", "ads icon");
        gameManager.groupPause = Panel(canvas, "Pause");
        ButtonAt(gameManager.groupPause.gameObject, "ResumeButton", "resume");

        // The second argument is fallSpeed: the four operation boxes fall at 1 unit per second.
        // The multiple choice and true/false platforms get 0, and QuestionPlatform.Update moves a
        // box only in CLASSIC mode anyway.
        gameManager.boxSummation = Engine.Prefab(() => CreateQuestionPlatform("BoxSummation", 1));
        gameManager.boxSubtraction = Engine.Prefab(() => CreateQuestionPlatform("BoxSubtraction", 1));
        gameManager.boxMultiplication = Engine.Prefab(() => CreateQuestionPlatform("BoxMultiplication", 1));
        gameManager.boxDivision = Engine.Prefab(() => CreateQuestionPlatform("BoxDivision", 1));
        gameManager.boxMultipleChoice = Engine.Prefab(() => CreateQuestionPlatform("BoxMultipleChoice", 0));
        gameManager.boxTrueFalse = Engine.Prefab(() => CreateQuestionPlatform("BoxTrueFalse", 0));
        // These two have no Text child and no QuestionPlatform, unlike the boxes above.
        gameManager.platformTrue = Engine.Prefab(() => CreateTrueFalsePlatform("PlatformTrue"));
        gameManager.platformFalse = Engine.Prefab(() => CreateTrueFalsePlatform("PlatformFalse"));

        gameManager.spriteLocked = new Sprite("locked");
        gameManager.spriteUnlocked = new Sprite("unlocked");
        gameManager.soundOn = new Sprite("sound on");
        gameManager.soundOff = new Sprite("sound off");
        gameManager.musicOn = new Sprite("music on");
        gameManager.musicOff = new Sprite("music off");
    }

    private static void CreateSoundManager()
    {
        SoundManager soundManager = new GameObject("SoundManager").AddComponent<SoundManager>();
        // Three AudioSources sit on one object, each holding its own clip, so music, single sounds
        // and a loop each have a player of their own.
        soundManager.musicPlayer = soundManager.gameObject.AddComponent<AudioSource>();
        soundManager.soundPlayer = soundManager.gameObject.AddComponent<AudioSource>();
        soundManager.loopPlayer = soundManager.gameObject.AddComponent<AudioSource>();
        soundManager.buttonClick = new AudioClip("click");
        soundManager.burn = new AudioClip("burn");
        soundManager.jumpSlow = new AudioClip("jump slow");
        soundManager.headFly = new AudioClip("head fly");
        soundManager.wrong = new AudioClip("wrong");
        soundManager.jumps = new[] { new AudioClip("jump 1"), new AudioClip("jump 2"), new AudioClip("jump 3") };
        soundManager.numbers = new AudioClip[NUMBER_OF_DIGITS];
        for (int i = 0; i < NUMBER_OF_DIGITS; i++)
        {
            // For i = 3 this makes the clip "number 3" at numbers[3].
            soundManager.numbers[i] = new AudioClip("number " + i);
        }
    }

    /// <summary>
    /// At scale 1 the torso sprite is as high as its collider, which hangs below the torso's
    /// position, so the torso burns from the bottom up and the legs stay at its bottom edge.
    /// </summary>
    private static void CreateRobot(GameObject floatingText)
    {
        GameObject robotObject = new GameObject("Robot");
        robotObject.transform.position = new Vector3(0, 5, 0);
        robotObject.AddComponent<Animator>();
        // The joint starts disabled, so it exerts no pull on the robot when the scene loads.
        robotObject.AddComponent<TargetJoint2D>().enabled = false;
        robotObject.AddComponent<Rigidbody2D>();
        Robot robot = robotObject.AddComponent<Robot>();
        robot.floatingText = floatingText;

        // The torso sits 1.2 above the robot's origin.
        GameObject torso = SpriteAt(robotObject, "Torso", new Vector3(0, 1.2f, 0));
        BoxCollider2D torsoCollider = torso.AddComponent<BoxCollider2D>();
        torsoCollider.size = new Vector2(1, 1.2f);
        // Centre at 1.2 − 0.6 = 0.6 in robot space with height 1.2, so the collider spans robot y
        // 0 to 1.2, from the robot's origin up to the torso's position.
        torsoCollider.offset = new Vector2(0, -0.6f);
        At(torso, "Sparkles").AddComponent<ParticleSystem>();
        SpriteAt(robotObject, "Head", new Vector3(0, 1.7f, 0));
        // Arm1 and Arm2 hang at height 1, 0.6 to each side; Arm3 and Arm4 sit at height 0, 0.25 to
        // each side. The loop names them by index + 1, so armPositions[2] becomes Arm3 at (-0.25,
        // 0, 0).
        Vector3[] armPositions = { new Vector3(-0.6f, 1, 0), new Vector3(0.6f, 1, 0), new Vector3(-0.25f, 0, 0), new Vector3(0.25f, 0, 0) };
        for (int i = 0; i < armPositions.Length; i++)
        {
            GameObject arm = SpriteAt(robotObject, "Arm" + (i + 1), armPositions[i]);
            GameObject ropeSpawner = At(arm, "RopeSpawner");
            // Each arm's RopeSpawner, with its LineRenderer, sits 0.4 below that arm's origin.
            ropeSpawner.transform.localPosition = new Vector3(0, -0.4f, 0);
            ropeSpawner.AddComponent<LineRenderer>();
        }

        // The seat only shows under the torso; it does not touch the laser.
        GameObject seat = SpriteAt(robotObject, "Seat", new Vector3(0, -0.2f, 0));
        BoxCollider2D seatCollider = seat.AddComponent<BoxCollider2D>();
        seatCollider.size = new Vector2(1.2f, 0.4f);
        // The seat collider is made but starts disabled.
        seatCollider.enabled = false;
        SpriteAt(seat, "BoxBackground", Vector3.zero);
        // The inner SpriteAt returns the platform object, so the outer call puts its BoxBackground
        // child at that platform's origin, x −1 or 1 and 0.5 below the robot.
        SpriteAt(SpriteAt(robotObject, "Platform-1", new Vector3(-1, -0.5f, 0)), "BoxBackground", Vector3.zero);
        SpriteAt(SpriteAt(robotObject, "Platform-2", new Vector3(1, -0.5f, 0)), "BoxBackground", Vector3.zero);

        GameObject effect = At(robotObject, "Effect");
        effect.AddComponent<BlurEffect>();
        // These copies share names with the robot's own parts but live under Effect. At looks only
        // among the direct children of its parent at each step, so they do not collide with the
        // originals.
        foreach (string part in new[] { "Torso", "Head", "Arm1", "Arm2", "Arm3", "Arm4" })
        {
            SpriteAt(effect, part, Vector3.zero);
        }
        At(robotObject, "RoboCam").AddComponent<Camera>();

        // Ten colour sets. Each array is in RobotSprites order, so robot3[2] is the sprite "robot3
        // arm".
        robot.robot1 = RobotSprites(1);
        robot.robot2 = RobotSprites(2);
        robot.robot3 = RobotSprites(3);
        robot.robot4 = RobotSprites(4);
        robot.robot5 = RobotSprites(5);
        robot.robot6 = RobotSprites(6);
        robot.robot7 = RobotSprites(7);
        robot.robot8 = RobotSprites(8);
        robot.robot9 = RobotSprites(9);
        robot.robot10 = RobotSprites(10);
    }

    // Torso, head, arm and rope of one colour set.
    private static Sprite[] RobotSprites(int set)
    {
        // Index 0 is the torso, 1 the head, 2 the arm and 3 the rope; any code that indexes these
        // arrays depends on this order.
        return new[] { new Sprite("robot" + set + " torso"), new Sprite("robot" + set + " head"), new Sprite("robot" + set + " arm"), new Sprite("robot" + set + " rope") };
    }

    private static SpriteRenderer CreateLaser(GameObject floatingText)
    {
        GameObject laserObject = new GameObject("Laser");
        laserObject.transform.position = new Vector3(0, 2, 0);
        SpriteRenderer laserSprite = laserObject.AddComponent<SpriteRenderer>();
        laserObject.AddComponent<Laser>().floatingText = floatingText;
        // A strip 12 wide and 0.2 high, centred on the laser's position at y 2.
        laserObject.AddComponent<BoxCollider2D>().size = new Vector2(12, 0.2f);
        laserObject.AddComponent<Animator>();
        // QuestionText uses the world-space TextMeshPro because the laser is not under the canvas;
        // the panels' texts use TextMeshProUGUI.
        At(laserObject, "QuestionText").AddComponent<TextMeshPro>();
        return laserSprite;
    }

    private static GameObject CreateFloatingText()
    {
        GameObject text = new GameObject("FloatingText");
        FloatingText floatingText = text.AddComponent<FloatingText>();
        floatingText.speedY = 1;
        floatingText.fadeTime = 1;
        floatingText.destroyTime = 2;
        text.AddComponent<TextMeshPro>();
        return text;
    }

    private static GameObject CreateQuestionPlatform(string name, float fallSpeed)
    {
        // The layer is set in the initializer, so every copy made from the prefab starts on the
        // platforms layer.
        GameObject platform = new GameObject(name) { layer = LAYER_PLATFORMS };
        platform.AddComponent<SpriteRenderer>();
        platform.AddComponent<QuestionPlatform>().fallSpeed = fallSpeed;
        // QuestionPlatform.Update takes half this height times the y scale as the box's top, so at
        // scale 1 the top is 0.5 above its position.
        platform.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
        // The child must be called "Text": QuestionPlatform.Awake finds it by that name and reads
        // its TextMeshPro.
        At(platform, "Text").AddComponent<TextMeshPro>();
        return platform;
    }

    /// <summary>
    /// The platform is placed turned by 90 degrees; its laser hangs 3 below it, level with the
    /// laser's start.
    /// </summary>
    private static GameObject CreateTrueFalsePlatform(string name)
    {
        GameObject platform = new GameObject(name) { layer = LAYER_PLATFORMS };
        platform.AddComponent<Animator>();
        platform.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        GameObject laser = At(platform, "TrueFalseLaser/Sprite");
        // The offset goes on the parent TrueFalseLaser, so the Sprite child, which carries the
        // renderer and collider, stays at its parent's origin.
        laser.transform.parent.localPosition = new Vector3(-3, 0, 0);
        laser.AddComponent<SpriteRenderer>();
        laser.AddComponent<BoxCollider2D>().size = new Vector2(2, 0.2f);
        return platform;
    }

    private static CanvasGroup CreateMenu(GameObject canvas, GameManager gameManager)
    {
        CanvasGroup menu = Panel(canvas, "Menu");
        GameObject root = menu.gameObject;
        TextAt(root, "HighScore");
        TextAt(root, "LastScore");
        TextAt(root, "LanguageButton");
        TextAt(root, "LeaderboardButton");
        At(root, "AchievementButton").AddComponent<Button>();
        // A null sprite leaves the image without one, and Program's Screen lists only images that
        // have a sprite, so these show only once something assigns one.
        ImageAt(root, "SoundButton", null);
        ImageAt(root, "MusicButton", null);
        TextAt(root, "RobotPanel/Title");
        TextAt(root, "RobotPanel/Dialogue");

        TextAt(root, "GameModes/Title");
        // modes and modeSprites are matched by index, so ClassicModeButton gets "classic"; both
        // arrays must keep the same length.
        string[] modes = { "ClassicModeButton", "MultipleChoiceButton", "TrueFalseButton" };
        string[] modeSprites = { "classic", "multiple choice", "true false" };
        for (int i = 0; i < modes.Length; i++)
        {
            ImageAt(root, "GameModes/" + modes[i], modeSprites[i]);
            TextAt(root, "GameModes/" + modes[i] + "/Explanation");
        }

        TextAt(root, "Operations/Title");
        foreach (string operation in new[] { "Summation", "Subtraction", "Multiplication", "Division" })
        {
            // The four names run in the same order as QuestionPlatform.CalculationType.
            At(root, "Operations/" + operation).AddComponent<CanvasGroup>();
            TextAt(root, "Operations/" + operation + "/Explanation" + operation);
        }

        Slider slider = At(root, "DifficultySlider").AddComponent<Slider>();
        slider.minValue = 1;
        slider.maxValue = 20;
        // Steps are whole numbers from 1 to 20. Program's "slider" command finds the first Slider
        // in the scene, and this is the only one the scene creates.
        slider.wholeNumbers = true;
        // The listener drops the new value; ChangeDifficulty is called with no argument.
        slider.onValueChanged.AddListener(value => gameManager.ChangeDifficulty());
        ImageAt(root, "DifficultySlider/Background2", null);
        ImageAt(root, "DifficultySlider/LockButton", null);
        TextAt(root, "DifficultySlider/Text");
        return menu;
    }

    private static CanvasGroup CreateGame(GameObject canvas)
    {
        CanvasGroup game = Panel(canvas, "Game");
        GameObject root = game.gameObject;
        TextAt(root, "AnswerText");
        TextAt(root, "Score");
        TextAt(root, "Difficulty");
        At(root, "RedMask").AddComponent<Animator>();
        At(root, "RedMask2").AddComponent<RawImage>();
        At(root, "ClassicMode").AddComponent<CanvasGroup>();
        TextAt(root, "ClassicMode/DeleteButton/Text");
        At(root, "MultipleChoiceMode").AddComponent<CanvasGroup>();
        // Choice-1 to Choice-4 are four answer texts, the same count as QuestionPlatform's
        // NUMBER_OF_CHOICES.
        for (int i = 1; i <= 4; i++)
        {
            TextAt(root, "MultipleChoiceMode/Choice-" + i + "/Text");
        }
        At(root, "TrueFalseMode").AddComponent<CanvasGroup>();
        return game;
    }

    private static CanvasGroup CreateCustomization(GameObject canvas)
    {
        CanvasGroup customization = Panel(canvas, "Customization");
        GameObject root = customization.gameObject;
        TextAt(root, "Title");
        foreach (string score in new[] { "HighScoreTotal", "HighScoreClassic", "HighScoreMultipleChoice", "HighScoreTrueFalse" })
        {
            TextAt(root, score);
        }
        // The chosen colours are unlocked when the scene loads: no lock and no cancel show.
        foreach (string panel in new[] { "PanelTorso", "PanelHead", "PanelArm1", "PanelArm2", "PanelLeg2", "PanelLeg1" })
        {
            ImageAt(root, "RobotPanel/" + panel + "/Lock", "lock").enabled = false;
        }
        ButtonAt(root, "BackButton", "back");
        Button cancel = ButtonAt(root, "CancelCustomizationButton", "cancel");
        cancel.enabled = false;
        // Both the Button and its Image are turned off; with the Image disabled, Program's Screen
        // no longer lists the cancel button.
        cancel.GetComponent<Image>().enabled = false;
        ButtonAt(root, "PlayButton", "play");
        ButtonAt(root, "RefreshButton", "refresh");
        ButtonAt(root, "RemoveAdsButton", "remove ads");
        TextAt(root, "RemoveAdsButton/Explanation");
        Button watchAds = ButtonAt(root, "WatchAds", "watch ad");
        // The CanvasGroup lets one alpha fade WatchAds together with its UnlockButton and
        // explanation children.
        watchAds.gameObject.AddComponent<CanvasGroup>();
        ButtonAt(root, "WatchAds/UnlockButton", "unlock");
        TextAt(root, "WatchAds/AdsExplanation");
        return customization;
    }

    private static CanvasGroup Panel(GameObject canvas, string name)
    {
        return At(canvas, name).AddComponent<CanvasGroup>();
    }

    /// <summary>
    /// The object at path below parent, made with any missing objects on the way.
    /// </summary>
    private static GameObject At(GameObject parent, string path)
    {
        Transform node = parent.transform;
        // For "GameModes/ClassicModeButton", the first call makes GameModes and then
        // ClassicModeButton under it. A later call with "GameModes/TrueFalseButton" reuses
        // GameModes and adds only the new child.
        foreach (string name in path.Split('/'))
        {
            // With a name that has no slash, Transform.Find looks only at the direct children of
            // node.
            Transform child = node.Find(name);
            if (child == null)
            {
                child = new GameObject(name).transform;
                // A missing step is created at once and parented to node, so the next name in the
                // path is looked up under it.
                child.parent = node;
            }
            node = child;
        }
        return node.gameObject;
    }

    private static GameObject SpriteAt(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject sprite = At(parent, name);
        // The position is local, so it is measured from the parent object.
        sprite.transform.localPosition = localPosition;
        sprite.AddComponent<SpriteRenderer>();
        return sprite;
    }

    private static void TextAt(GameObject parent, string path)
    {
        At(parent, path).AddComponent<TextMeshProUGUI>();
    }

    private static Image ImageAt(GameObject parent, string path, string spriteName)
    {
        Image image = At(parent, path).AddComponent<Image>();
        image.sprite = spriteName == null ? null : new Sprite(spriteName);
        return image;
    }

    private static Button ButtonAt(GameObject parent, string path, string spriteName)
    {
        // Both calls resolve the same path. The second At finds the object the first one made, so
        // the Image and the Button share one object.
        ImageAt(parent, path, spriteName);
        return At(parent, path).AddComponent<Button>();
    }
}
