/*
 * Drives a player robot made of a torso, a head and four limbs under one Rigidbody2D, in three
 * game modes. A caller starts play with StartGame, then aims with SetTarget (ropes and a
 * TargetJoint2D pulling toward a platform) or ShootLaser (two short beams). Each frame Update
 * redraws the line renderers from the rope spawners to points on the target's box and turns the
 * limbs to face them. Trigger callbacks with Default-layer colliders shrink the torso against the
 * laser collider, slow time and tint the screen, and ManageLegs turns the resulting height ratio
 * into leg retraction, regrowth, a continue prompt and finally a flying head and game over. Each
 * physics step the organ poses are also copied to a blur effect, and organ sprites come from ten
 * color sets picked through GameManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Robot : MonoBehaviour {

    /// <summary>
    /// Index i in lineRenderers, ropeSpawners and arms refers to the same limb; indices 2 and 3 are
    /// the lower limbs that ManageLegs shrinks, shifts and hides.
    /// </summary>
    private LineRenderer[] lineRenderers;
    private Transform[] ropeSpawners;
    private Transform head;
    private Transform[] arms;
    private Transform torso;
	private Vector3[] hookTargets;
    /// <summary>
    /// Currently aimed object; while null, Update skips every rope, beam and joint step.
    /// </summary>
    private Transform target;
    private BoxCollider2D targetBoxCollider;
    /// <summary>
    /// Copied from target.localScale when aiming; every rope offset multiplies the target's box
    /// collider size or offset by it.
    /// </summary>
    private Vector3 targetScale;
    private TargetJoint2D joint;
    /// <summary>
    /// Layer index looked up in Start; all three trigger callbacks react only to colliders on this
    /// layer.
    /// </summary>
    private int layerDefault;
    private BoxCollider2D laserCollider;
    /// <summary>
    /// World height of the torso collider at full size, set in Start; torsoCurrentHeight divided by
    /// it is the height ratio that drives legs, regrowth, the continue prompt and the head launch.
    /// </summary>
    private float torsoInitialHeight;
    private float torsoCurrentHeight;
    private float boxSpeed;
    private Rigidbody2D body;
    private bool shrinkLegs;
    /// <summary>
    /// Recomputed each frame by ManageLegs: true while the torso is below full height and no
    /// Default-layer contact is active.
    /// </summary>
    private bool regenActive;
    private bool slowMotionActive;
    private float slowMotionTimer;

    private const float SLOW_MOTION_TIME = 3f;
    private const float FULL_REGEN_TIME = 20f;

    /// <summary>
    /// Per-second growth of the flying head's upward speed and spin; the negative value turns it in
    /// the negative z direction.
    /// </summary>
    private float headFlyAcceleration = 5f;
    private float headRotateAcceleration = -15f;
    /// <summary>
    /// Physics step saved in Start so SlowTime can scale it together with Time.timeScale and later
    /// restore it.
    /// </summary>
    private float initialFixedDeltaTime;
    /// <summary>
    /// Time scales SlowTime applies per mode during laser contact; 0.165 runs Classic at about a
    /// sixth of normal speed.
    /// </summary>
    private float slowTimeCofactorClassic = 0.165f;
    private float slowTimeCofactorMultipleChoice = 0.57f;
    private float slowTimeCofactorTrueFalse = 0.5f;

    private bool headFlying;
    private float headRotateTimer;
    private float headFlySpeed;
    private float headRotateSpeed;

    private bool gameStarted;
    /// <summary>
    /// Cleared by both aiming calls and by trigger entry; while true, OnTriggerStay2D does not
    /// shrink the torso.
    /// </summary>
    private bool hooking;
    private GameManager gameManager;
	/// <summary>
	/// True from entering to leaving a Default-layer trigger; it blocks regeneration.
	/// </summary>
	private bool colliding;
    private float legsInitialY;
	/// <summary>
	/// Smallest torso-to-laser gap seen in the current contact; reset to full height on entry so
	/// the torso can only shrink during one contact.
	/// </summary>
	private float oldDiffY;
	private Animator animator;
	private SoundManager soundManager;
    private ParticleSystem sparkles;
    private GameManager.GameMode gameMode;
    /// <summary>
    /// Seconds the Multiple Choice beams have been shown; they are drawn while it is under 0.2.
    /// </summary>
    private float shootTimer;
    private Transform seatTransform;
    private float seatHalfHeight;
    /// <summary>
    /// Fractions of the target box width, measured from its centre, where the two Multiple Choice
    /// beams land; picked in ShootLaser.
    /// </summary>
    private float randomLaserTargetX1;
    private float randomLaserTargetX2;
    /// <summary>
    /// dampingTimer sweeps back and forth across roughly -1 to 1, its direction flipped through
    /// dampingCofactor, and sets the joint damping when aiming at the left True/False side.
    /// </summary>
    private float dampingTimer;
    private int dampingCofactor = 1;
    /// <summary>
    /// Units per second by which the True/False rope anchors sink; the total since the last
    /// SetTarget is kept in trueFalseFallY.
    /// </summary>
    private float TRUE_FALSE_SPEED_Y = 0.35f;
    private float trueFalseFallY;

    private bool passedVerticalLimit;
    /// <summary>
    /// Which True/False side was aimed; it swaps the rope heights, the joint damping and the
    /// straightening speed.
    /// </summary>
    private bool leftSide;
    /// <summary>
    /// Set when the ropes are cut, cleared by Heal; it changes the True/False straightening rate.
    /// </summary>
    private bool fallingDueToPlatformCut;

    private SpriteRenderer[] spriteRenderers;

    private int chosenSpriteSet;

    /// <summary>
    /// Sprite sets assigned in the Inspector; SetOrganSprite reads index 0 for the torso, 1 for the
    /// head, 2 for each limb and 3 for the rope texture, so each set needs at least four sprites.
    /// </summary>
    public Sprite[] robot1, robot2, robot3, robot4, robot5, robot6, robot7, robot8, robot9, robot10;
    private Sprite[][] allSpriteSets;
    /// <summary>
    /// Rotation captured in Start that KeepBodyStraight turns the body back toward.
    /// </summary>
    private Quaternion initialRotation;
    private BlurEffect blurEffect;
    /// <summary>
    /// Set once the continue prompt has been shown; from then on a ratio under 0.11 can launch the
    /// head.
    /// </summary>
    private bool askedToContinue;

    /// <summary>
    /// Values match the spriteRenderers indices and the slot number passed to blurEffect.SetSprite.
    /// </summary>
    public enum Organ { TORSO = 0, HEAD = 1, ARM_1 = 2, ARM_2 = 3, ARM_3 = 4, ARM_4 = 5 }

    /// <summary>
    /// Set by Heal for 0.75 seconds; while true, the laser does not shrink the torso and the head
    /// cannot launch.
    /// </summary>
    private bool immuneToLaser;

    public GameObject floatingText;

    /// <summary>
    /// Caches child transforms and components by name before any Start runs, so legsInitialY and
    /// the seat size come from the authored pose. Children named Torso, Head, Arm1 to Arm4, Seat
    /// and each arm's RopeSpawner must exist, or the chained lookups throw.
    /// </summary>
    void Awake()
    {
        arms = new Transform[4];
        // The array is sized by GameManager.NUMBER_OF_ROBOT_COLOR_SETS but filled at indices 0 to
        // 9, so that constant must be at least 10.
        allSpriteSets = new Sprite[GameManager.NUMBER_OF_ROBOT_COLOR_SETS][];
        allSpriteSets[0] = robot1;
        allSpriteSets[1] = robot2;
        allSpriteSets[2] = robot3;
        allSpriteSets[3] = robot4;
        allSpriteSets[4] = robot5;
        allSpriteSets[5] = robot6;
        allSpriteSets[6] = robot7;
        allSpriteSets[7] = robot8;
        allSpriteSets[8] = robot9;
        allSpriteSets[9] = robot10;
        ropeSpawners = new Transform[4];
        lineRenderers = new LineRenderer[4];
        torso = transform.Find("Torso");
        head = transform.Find("Head");
        arms[0] = transform.Find("Arm1");
        arms[1] = transform.Find("Arm2");
        arms[2] = transform.Find("Arm3");
        arms[3] = transform.Find("Arm4");
        // The fourth limb's authored height is used as the base for both lower limbs when
        // ManageLegs lifts them.
        legsInitialY = arms[3].localPosition.y;
        ropeSpawners[0] = arms[0].Find("RopeSpawner");
        ropeSpawners[1] = arms[1].Find("RopeSpawner");
        ropeSpawners[2] = arms[2].Find("RopeSpawner");
        ropeSpawners[3] = arms[3].Find("RopeSpawner");
        lineRenderers[0] = ropeSpawners[0].GetComponent<LineRenderer>();
        lineRenderers[1] = ropeSpawners[1].GetComponent<LineRenderer>();
        lineRenderers[2] = ropeSpawners[2].GetComponent<LineRenderer>();
        lineRenderers[3] = ropeSpawners[3].GetComponent<LineRenderer>();
        spriteRenderers = new SpriteRenderer[6];
        spriteRenderers[0] = torso.GetComponent<SpriteRenderer>();
        spriteRenderers[1] = head.GetComponent<SpriteRenderer>();
        spriteRenderers[2] = arms[0].GetComponent<SpriteRenderer>();
        spriteRenderers[3] = arms[1].GetComponent<SpriteRenderer>();
        spriteRenderers[4] = arms[2].GetComponent<SpriteRenderer>();
        spriteRenderers[5] = arms[3].GetComponent<SpriteRenderer>();
        seatTransform = transform.Find("Seat");
        // Half the seat's local height, e.g. scale y 0.5 and collider height 0.4 give 0.5 * 0.4 /
        // 2 = 0.1.
        seatHalfHeight = seatTransform.localScale.y * seatTransform.GetComponent<BoxCollider2D>().size.y / 2f;
        animator = GetComponent<Animator>();
    }

    void Start ()
    {
        initialRotation = transform.rotation;
        // Captured before any slowing, so SlowTime always scales from the normal step.
        initialFixedDeltaTime = Time.fixedDeltaTime;
        layerDefault = LayerMask.NameToLayer("Default");
        blurEffect = transform.Find("Effect").GetComponent<BlurEffect>();
        // Rope draw order falls from limb 0 to limb 3, so earlier ropes are drawn over later ones.
        lineRenderers[0].sortingOrder = 15;
        lineRenderers[1].sortingOrder = 14;
        lineRenderers[2].sortingOrder = 13;
        lineRenderers[3].sortingOrder = 12;
        joint = GetComponent<TargetJoint2D>();
        laserCollider = GameObject.Find("Laser").GetComponent<BoxCollider2D>();
        sparkles = torso.Find("Sparkles").GetComponent<ParticleSystem>();
        // Full torso height in world units: robot scale y 1, torso scale y 1 and collider height
        // 0.8 give 0.8.
        torsoInitialHeight = transform.localScale.y * torso.localScale.y * torso.GetComponent<BoxCollider2D>().size.y;
        torsoCurrentHeight = torsoInitialHeight;
        body = GetComponent<Rigidbody2D>();
        sparkles.enableEmission = false;
        soundManager = FindObjectOfType<SoundManager>();
        gameManager = FindObjectOfType<GameManager>();
        // Six color indices in Organ order; each must be a valid index into allSpriteSets.
        int[] organSprites = gameManager.GetCurrentOrgans();
        SetOrganSprite(Organ.TORSO, organSprites[0]);
        SetOrganSprite(Organ.HEAD,  organSprites[1]);
        SetOrganSprite(Organ.ARM_1, organSprites[2]);
        SetOrganSprite(Organ.ARM_2, organSprites[3]);
        SetOrganSprite(Organ.ARM_3, organSprites[4]);
        SetOrganSprite(Organ.ARM_4, organSprites[5]);
    }

	/// <summary>
	/// Switches on the per-frame logic and lays the robot out for the mode: Classic gets a downward
	/// velocity of 1.25, the others move to (0, 5, 0), and True/False also stops the animator and
	/// hides both platform sprites. RoboCam is turned off in every mode.
	/// </summary>
	public void StartGame(bool started, GameManager.GameMode gameMode)
    {
		gameStarted = started;
        this.gameMode = gameMode;
        if (gameMode == GameManager.GameMode.CLASSIC)
            body.velocity = new Vector2(0f, -1.25f);
        else {
            transform.position = new Vector3(0f, 5f, 0f);
            if (gameMode == GameManager.GameMode.TRUE_FALSE)
            {
                animator.enabled = false;

                transform.Find("Platform-1").GetComponent<SpriteRenderer>().enabled = false;
                transform.Find("Platform-1/BoxBackground").GetComponent<SpriteRenderer>().enabled = false;

                transform.Find("Platform-2").GetComponent<SpriteRenderer>().enabled = false;
                transform.Find("Platform-2/BoxBackground").GetComponent<SpriteRenderer>().enabled = false;
            }
        }
        transform.Find("RoboCam").GetComponent<Camera>().enabled = false;
    }

    /// <summary>
    /// A new snapshot coroutine starts every physics step, and each may wait two steps before
    /// handing over its pose, so several can be running at once.
    /// </summary>
    void FixedUpdate()
    {
        if (gameStarted)
        {
            KeepBodyStraight();
            StartCoroutine("UpdateOldOrganTransformations");
        }
    }

	void Update()
    {
		if (gameStarted)
        {
            // ManageLegs runs first so the Multiple Choice branch reads this frame's torso height.
            ManageLegs();
            ManageSlowMotion();
            ManageHeadFly();
            if (target != null) {
                if (gameMode == GameManager.GameMode.CLASSIC)
                {
                    // Offsets from the target's centre to its top edge: the outer ropes at half
                    // the box width each side, the inner ones at 0.15 width. Box size (2, 1) at
                    // scale 1 gives (-1, 0.5), (1, 0.5), (-0.3, 0.5) and (0.3, 0.5).
                    Vector3 leftArmTarget = new Vector3(-targetScale.x * targetBoxCollider.size.x * 0.5f, targetScale.y * targetBoxCollider.size.y * 0.5f, 0f);
                    Vector3 rightArmTarget = new Vector3(targetScale.x * targetBoxCollider.size.x * 0.5f, targetScale.y * targetBoxCollider.size.y * 0.5f, 0f);
                    Vector3 middleLeftArmTarget = new Vector3(-targetScale.x * targetBoxCollider.size.x * 0.15f, targetScale.y * targetBoxCollider.size.y * 0.5f, 0f);
                    Vector3 middleRightArmTarget = new Vector3(targetScale.x * targetBoxCollider.size.x * 0.15f, targetScale.y * targetBoxCollider.size.y * 0.5f, 0f);
                    SetLines(0, true, leftArmTarget);
                    SetLines(1, true, rightArmTarget);
                    SetLines(2, true, middleLeftArmTarget);
                    SetLines(3, true, middleRightArmTarget);
                    LookAt(arms[0], target, leftArmTarget);
                    LookAt(arms[1], target, rightArmTarget);
                    LookAt(arms[2], target, middleLeftArmTarget);
                    LookAt(arms[3], target, middleRightArmTarget);
                }
                else if (gameMode == GameManager.GameMode.MULTIPLE_CHOICE)
                {
                    // Beams stay for 0.2 seconds of scaled time, then both are collapsed and the
                    // target is dropped.
                    if (shootTimer < 0.2f)
                    {
                        Vector3 leftArmTarget = new Vector3(targetScale.x * targetBoxCollider.size.x * randomLaserTargetX1, targetScale.y * targetBoxCollider.size.y * 0.5f, 0f);
                        Vector3 rightArmTarget = new Vector3(targetScale.x * targetBoxCollider.size.x * randomLaserTargetX2, targetScale.y * targetBoxCollider.size.y * 0.5f, 0f);
                        SetLines(0, true, leftArmTarget);
                        SetLines(1, true, rightArmTarget);
                        LookAt(arms[0], target, leftArmTarget);
                        LookAt(arms[1], target, rightArmTarget);
                        shootTimer += Time.deltaTime;
                    }
                    else
                    {
                        SetLines(0, false, Vector3.zero);
                        SetLines(1, false, Vector3.zero);
                        float torsoHeightRatio = torsoCurrentHeight / torsoInitialHeight;
                        target = null;
                        // This branch runs once per shot because target is cleared first; if the
                        // torso is not above 99% height then, the animator stays off and
                        // shootTimer keeps its value until the next ShootLaser.
                        if (torsoHeightRatio > 0.99f)
                        {
                            shootTimer = 0f;
                            animator.enabled = true;
                        }
                    }
                } else if (gameMode == GameManager.GameMode.TRUE_FALSE)
                {
                    float leftArmTargetY, rightArmTargetY, middleLeftArmTargetY, middleRightArmTargetY;
                    // Heights are offsets above the target: the aimed side gets the top rope at
                    // 4.5, and all four sink together by trueFalseFallY.
                    if (leftSide)
                    {
                        leftArmTargetY = 4.5f - trueFalseFallY;
                        rightArmTargetY = 2.5f - trueFalseFallY;
                        middleLeftArmTargetY = 2f - trueFalseFallY;
                        middleRightArmTargetY = 0.5f - trueFalseFallY;
                        // Mathf.Lerp clamps its factor to [0, 1]; an |dampingTimer| of 0.5 gives
                        // damping 0.9.
                        joint.dampingRatio = Mathf.Lerp(0.6f, 1.2f, Mathf.Abs(dampingTimer));
                    } else {
                        leftArmTargetY = 2.5f - trueFalseFallY;
                        rightArmTargetY = 4.5f - trueFalseFallY;
                        middleLeftArmTargetY = 0.5f - trueFalseFallY;
                        middleRightArmTargetY = 2f - trueFalseFallY;
                        joint.dampingRatio = 1f;
                    }
                    trueFalseFallY += TRUE_FALSE_SPEED_Y * Time.deltaTime;
                    // Both sides average (4.5 + 2.5 + 2 + 0.5) / 4 = 2.375 minus the fall, and the
                    // joint aims that high minus the torso height.
                    float middleY = (leftArmTargetY + rightArmTargetY + middleLeftArmTargetY + middleRightArmTargetY) / 4f;
                    // All four ropes and the joint target share one horizontal offset built from
                    // the collider's y offset and the target's y scale.
                    Vector3 leftArmTarget = new Vector3(-targetScale.y * targetBoxCollider.offset.y, leftArmTargetY, 0f);
                    Vector3 rightArmTarget = new Vector3(-targetScale.y * targetBoxCollider.offset.y, rightArmTargetY, 0f);
                    Vector3 middleLeftArmTarget = new Vector3(-targetScale.y * targetBoxCollider.offset.y, middleLeftArmTargetY, 0f);
                    Vector3 middleRightArmTarget = new Vector3(-targetScale.y * targetBoxCollider.offset.y, middleRightArmTargetY, 0f);
                    joint.target = target.position + new Vector3(-targetScale.y * targetBoxCollider.offset.y, middleY - torsoInitialHeight, 0f);
                    dampingTimer += dampingCofactor * Time.deltaTime;
                    // The flip happens only after crossing ±1, so the timer overshoots by up to
                    // one frame's step before turning back.
                    if (dampingTimer > 1f || dampingTimer < -1f)
                    {
                        dampingCofactor = -dampingCofactor;
                    }
                    SetLines(0, true, leftArmTarget);
                    SetLines(1, true, rightArmTarget);
                    SetLines(2, true, middleLeftArmTarget);
                    SetLines(3, true, middleRightArmTarget);
                    LookAt(arms[0], target, leftArmTarget);
                    LookAt(arms[1], target, rightArmTarget);
                    LookAt(arms[2], target, middleLeftArmTarget);
                    LookAt(arms[3], target, middleRightArmTarget);
                }
                // While the body is more than 0.6 above the target's centre the joint aims at the
                // box's top edge; below that it keeps its last aim, such as the point 1.5 above
                // set by SetTarget.
                if (gameMode == GameManager.GameMode.CLASSIC) {
                    if (transform.position.y > target.position.y + 0.6f)
                        joint.target = target.position + new Vector3(0f, targetScale.y * targetBoxCollider.size.y * 0.5f, 0f);
                }
            }
        }
    }

	/// <summary>
	/// Starts a rope attach: enables the joint aiming 1.5 units above the target at frequency 1.5,
	/// restarts the True/False sinking, reads fallSpeed from a QuestionPlatform if one is present
	/// (else 0) and stops the animator. leftSide is stored only in True/False mode.
	/// </summary>
	public void SetTarget(Transform shootTarget, bool leftSide)
    {
        if (!slowMotionActive)
            soundManager.PlaySound(SoundType.JUMP);
        else
            soundManager.PlaySound(SoundType.JUMP_SLOW);
        target = shootTarget;
		joint.enabled = true;
        joint.target = target.position + new Vector3(0f, 1.5f, 0f);
        joint.frequency = 1.5f;
		targetBoxCollider = target.GetComponent<BoxCollider2D>();
		QuestionPlatform platform = shootTarget.GetComponent<QuestionPlatform>();
        trueFalseFallY = 0f;
        if (platform != null)
            boxSpeed = platform.fallSpeed;
        else
            boxSpeed = 0f;
        if (gameMode == GameManager.GameMode.TRUE_FALSE)
            this.leftSide = leftSide;
        targetScale = target.localScale;
        // Inner ropes collapse to the origin until Update draws them again.
        SetLines(2, false, Vector3.zero);
        SetLines(3, false, Vector3.zero);
        hooking = false;
        animator.enabled = false;
    }

    /// <summary>
    /// Aims the two Multiple Choice beams without enabling the joint. With X1 = 0.1, beam one lands
    /// 0.1 box widths right of centre and X2 is drawn from [-0.1, 0.3], so the beams land within
    /// 0.2 widths of each other.
    /// </summary>
    public void ShootLaser(Transform shootTarget)
    {
        if (!slowMotionActive)
            soundManager.PlaySound(SoundType.JUMP);
        else
            soundManager.PlaySound(SoundType.JUMP_SLOW);
        target = shootTarget;
        targetScale = target.localScale;
        targetBoxCollider = target.GetComponent<BoxCollider2D>();
        animator.enabled = false;
        hooking = false;
        shootTimer = 0f;
        randomLaserTargetX1 = Random.Range(-0.28f, 0.28f);
        randomLaserTargetX2 = Random.Range(randomLaserTargetX1 - 0.2f, randomLaserTargetX1 + 0.2f);
    }

    public bool isHeadFlying()
    {
        return headFlying;
    }

	/// <summary>
	/// Draws rope armIndex from its spawner to target.position plus additionalPos, both ends pushed
	/// 1 unit along z. Disabling collapses both ends to the world origin rather than turning the
	/// renderer off; enabled calls need a non-null target.
	/// </summary>
	void SetLines(int armIndex, bool enabled, Vector3 additionalPos)
    {
		if (enabled)
        {
			lineRenderers[armIndex].SetPosition(0, ropeSpawners[armIndex].position + new Vector3(0f, 0f, 1f));
            lineRenderers[armIndex].SetPosition(1, target.position + additionalPos + new Vector3(0f, 0f, 1f));
        }
		else
        {
            lineRenderers[armIndex].SetPosition(0, Vector3.zero);
            lineRenderers[armIndex].SetPosition(1, Vector3.zero);
        }
    }

    public void CutPlatformConnection()
    {
        fallingDueToPlatformCut = true;
        target = null;
        animator.enabled = true;
        joint.enabled = false;
        body.velocity = new Vector2(0f, -2f);
        SetLines(0, false, Vector3.zero);
        SetLines(1, false, Vector3.zero);
        SetLines(2, false, Vector3.zero);
        SetLines(3, false, Vector3.zero);
        animator.SetInteger("GameMode", 0);  
    }

	void KeepBodyStraight()
    {
		// eulerAngles.z is always in [0, 360), so it is read as a tilt in (-180, 180]. A tilt past 75
		// degrees either way stops the spin.
		float tilt = transform.eulerAngles.z > 180f ? transform.eulerAngles.z - 360f : transform.eulerAngles.z;
		if (tilt < -75f)
        {
			body.angularVelocity = 0f;
        }
		else if (tilt > 75f)
        {
			body.angularVelocity = 0f;
        }
        // True/False turns back at 80 degrees per second after aiming left, 121 after aiming right
        // and 90 after a rope cut; other modes use 80. Running from FixedUpdate, Time.deltaTime
        // here is the physics step.
        if (gameMode == GameManager.GameMode.TRUE_FALSE)
        {
            if (!fallingDueToPlatformCut) {
                if (leftSide)
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, initialRotation, Time.deltaTime * 80f);
                else
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, initialRotation, Time.deltaTime * 121f);
            }
            else
                transform.rotation = Quaternion.RotateTowards(transform.rotation, initialRotation, Time.deltaTime * 90f);

        }
        else if (gameMode != GameManager.GameMode.TRUE_FALSE)
            transform.rotation = Quaternion.RotateTowards(transform.rotation, initialRotation, Time.deltaTime * 80f);
    }

    /// <summary>
    /// Points a limb's local up axis at the target plus offset: Atan2 gives the angle for the +x
    /// axis, and subtracting 90 degrees moves it onto +y. A point straight above gives 90 - 90 = 0.
    /// The rotation is set in world space, ignoring the parent's tilt.
    /// </summary>
    void LookAt(Transform trans, Transform target, Vector3 additionalPos)
    {
        Vector3 diff = target.position + additionalPos - trans.position;
        float lookRotZ = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        trans.rotation = Quaternion.AngleAxis(lookRotZ, Vector3.forward);
        trans.eulerAngles -= new Vector3(0f, 0f, 90f);
    }

    

    /// <summary>
    /// On first Default-layer contact it resets oldDiffY so shrinking starts from full height, then
    /// restarts the animator (Classic), spreads the upper arms to ±37 degrees (Multiple Choice) or
    /// cuts the ropes (True/False). It then plays the burn sound at pitch 0.95 and resets the
    /// correct-answer spree.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
		if (other.gameObject.layer == layerDefault)
        {
            hooking = false;
			colliding = true;
            oldDiffY = torsoInitialHeight;
            if (gameMode == GameManager.GameMode.CLASSIC)
            {
                animator.enabled = true;
            } else if (gameMode == GameManager.GameMode.MULTIPLE_CHOICE)
            {
                animator.enabled = false;
                arms[0].localEulerAngles = new Vector3(0f, 0f, 37f);
                arms[1].localEulerAngles = new Vector3(0f, 0f, -37f);
            } else {
                CutPlatformConnection();
            }
            if (other.gameObject.GetComponent<Laser>() != null)
            {
                // Touching an object with a Laser component levels the whole robot.
                transform.eulerAngles = new Vector3(0f, 0f, 0f);
            }
            soundManager.PlaySound(SoundType.BURN);
			soundManager.SetPitch(0.95f);
            gameManager.ResetCorrectAnswerSpree(false);
        }
    }

    /// <summary>
    /// Shrinks the torso to the gap between its pivot and the laser collider's centre. Full height
    /// 0.8 and gap 0.4 give ratio 0.5, torso y scale 0.5 and red mask 0.25 * 0.5 = 0.125. Each
    /// contact frame also restarts the slow-motion state.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
		if (!hooking && other.gameObject.layer == layerDefault && !immuneToLaser)
        {
            Vector3 colliderPoint = laserCollider.transform.TransformPoint(laserCollider.offset);
			float y1 = colliderPoint.y;
			float y2 = torso.position.y;
			float diffY = y2 - y1;
			if (diffY > oldDiffY)
            {
				diffY = oldDiffY;
            }
			oldDiffY = diffY;
            float ratio = diffY / torsoInitialHeight;
            torso.localScale = new Vector3(torso.localScale.x, ratio, torso.localScale.z);
            torsoCurrentHeight = diffY;
            slowMotionTimer = 0f;
            slowMotionActive = true;
            gameManager.SetRedMask(0.25f * (1f - ratio));
            // Slow time and sparkles are skipped once the head is flying, so the ending plays at
            // normal speed.
            if (!headFlying)
                SlowTime(true);
            if (!headFlying)
            {
			    sparkles.enableEmission = true;
            }
        }
    }

    /// <summary>
    /// Ends contact: restores normal time, clears the mask, sparkles and loop sound, and lets
    /// ManageLegs resume regeneration.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.layer == layerDefault)
        {
			sparkles.enableEmission = false;
			colliding = false;
            gameManager.SetRedMask(0f);
            soundManager.StopLoopSound();
            SlowTime(false);
            slowMotionActive = false;
        }
    }

    /// <summary>
    /// Leaves time alone while timeScale is 0, so a paused game is not resumed. fixedDeltaTime
    /// scales by the same factor, keeping physics steps per real second unchanged: a 0.02 step
    /// becomes 0.0033 in Classic.
    /// </summary>
    void SlowTime(bool slow)
    {
        if (Time.timeScale > 0f)
        {
            if (slow)
            {
                if (gameMode == GameManager.GameMode.CLASSIC)
                {
                    Time.timeScale = slowTimeCofactorClassic;
                    Time.fixedDeltaTime = initialFixedDeltaTime * slowTimeCofactorClassic;
                }
                else if (gameMode == GameManager.GameMode.MULTIPLE_CHOICE)
                {
                    Time.timeScale = slowTimeCofactorMultipleChoice;
                    Time.fixedDeltaTime = initialFixedDeltaTime * slowTimeCofactorMultipleChoice;
                }
                else if (gameMode == GameManager.GameMode.TRUE_FALSE)
                {
                    Time.timeScale = slowTimeCofactorTrueFalse;
                    Time.fixedDeltaTime = initialFixedDeltaTime * slowTimeCofactorTrueFalse;
                }
            }
            else
            {
                Time.timeScale = 1f;
                Time.fixedDeltaTime = initialFixedDeltaTime;
            }
        }
    }

    /// <summary>
    /// Once headFlying is set, the head is detached and each frame its upward speed grows by 5 per
    /// second and its spin by -15 degrees per second; after one second it rises at 5 units per
    /// second.
    /// </summary>
    void ManageHeadFly()
    {
		if (headFlying)
        {
            head.parent = null;
            headFlySpeed += Time.deltaTime * headFlyAcceleration;
            headRotateSpeed += Time.deltaTime * headRotateAcceleration;
            head.Translate(0f, Time.deltaTime * headFlySpeed, 0f, Space.World);
            head.Rotate(0f, 0f, Time.deltaTime * headRotateSpeed, Space.World);
        }
	}

    void ManageSlowMotion()
    {
    }

	/// <summary>
	/// Turns the torso height ratio into leg and end-of-game state each frame. Below 0.93 the lower
	/// limbs shrink and their ropes hide, and each mode asks to continue once under its own ratio
	/// (Classic 0.14, Multiple Choice 0.2, True/False 0.35). On a later frame, a ratio under 0.11
	/// without immunity shrinks the upper arms, launches the head and schedules GameOver after 2.5
	/// seconds. At 0.93 or above the lower limbs grow back.
	/// </summary>
	void ManageLegs()
    {
        float torsoHeightRatio = torsoCurrentHeight / torsoInitialHeight;
        // Keeps the sparkles 0.1 above the torso's current bottom edge.
        sparkles.transform.localPosition = new Vector3(0f, -torsoCurrentHeight + 0.1f, 0f);
        regenActive = torsoHeightRatio < 1f && !colliding;
        if (gameMode == GameManager.GameMode.MULTIPLE_CHOICE)
            seatTransform.position = torso.position + new Vector3(0f, -torsoCurrentHeight - seatHalfHeight, 0f);
        if (torsoHeightRatio < 0.93f)
        {
            shrinkLegs = true;
            if (gameMode == GameManager.GameMode.MULTIPLE_CHOICE)
                animator.enabled = false;
            ScaleLegs(2, shrinkLegs);
            ScaleLegs(3, shrinkLegs);
            // Because of the else-if chain, the head launch cannot happen in the same frame as the
            // prompt.
            if (gameMode == GameManager.GameMode.CLASSIC && !askedToContinue && torsoHeightRatio < 0.14f)
            {
                askedToContinue = true;
                gameManager.AskToContinue();
            }
            else if (gameMode == GameManager.GameMode.MULTIPLE_CHOICE && !askedToContinue && torsoHeightRatio < 0.2f)
            {
                askedToContinue = true;
                gameManager.AskToContinue();
            } else if (gameMode == GameManager.GameMode.TRUE_FALSE && !askedToContinue && torsoHeightRatio < 0.35f)
            {
                askedToContinue = true;
                gameManager.AskToContinue();
                Debug.Log("Çok küçüldü");
            } else if (torsoHeightRatio < 0.11f && !immuneToLaser && askedToContinue)
            {
                Debug.Log("kafa uçar");
                shrinkLegs = true;
                animator.enabled = false;
                ScaleLegs(0, shrinkLegs);
                ScaleLegs(1, shrinkLegs);
                // headFlying guards this block, so sounds, the score report and GameOver are
                // scheduled only once while the ratio stays low.
                if (!headFlying)
                {
                    if (gameMode == GameManager.GameMode.TRUE_FALSE)
                    {
                        head.localRotation = new Quaternion();
                    }
                    soundManager.StopLoopSound();
					headFlying = true;
                    SlowTime(false);
                    blurEffect.gameObject.SetActive(false);
                    soundManager.PlaySound(SoundType.HEAD_FLY);
                    int highScore = gameManager.GetHighScore(gameMode);
                    int score = gameManager.GetScore();
                    laserCollider.GetComponent<Laser>().enabled = false;
                    QuestionPlatform[] platforms = FindObjectsOfType<QuestionPlatform>();
                    sparkles.enableEmission = false;
                    for (int i = 0; i < platforms.Length; ++i)
                        platforms[i].RevealAnswer();
                    // The score is reported only when it beats the stored high score for this
                    // mode.
                    if (score > highScore)
                        FindObjectOfType<Leaderboard>().ReportScore(gameMode, score);
                    Invoke("GameOver", 2.5f);
                }
                // Zeroed on every frame in this state, so any regrowth from the same frame is
                // undone on the next.
                torsoCurrentHeight = 0f;
            }
            lineRenderers[2].enabled = false;
            lineRenderers[3].enabled = false;
        }
		else
        {
			shrinkLegs = false;
            ScaleLegs(2, shrinkLegs);
            ScaleLegs(3, shrinkLegs);
            lineRenderers[2].enabled = true;
            lineRenderers[3].enabled = true;
        }
        if (regenActive)
        {
            Regenerate();
        }
        // Lower limbs rise by the height lost: full 0.8 and current 0.5 move them 0.3 above
        // legsInitialY.
        arms[2].localPosition = new Vector3(arms[2].localPosition.x, legsInitialY + (torsoInitialHeight - torsoCurrentHeight), arms[2].localPosition.z);
        arms[3].localPosition = new Vector3(arms[3].localPosition.x, legsInitialY + (torsoInitialHeight - torsoCurrentHeight), arms[3].localPosition.z);
    }

    /// <summary>
    /// Regrows the torso at 0.05 world units per second, capped at full height, and rescales it;
    /// 0.4 units of loss take 8 seconds.
    /// </summary>
    void Regenerate()
    {
        torsoCurrentHeight += (Time.deltaTime * 0.05f);
        if (torsoCurrentHeight >= torsoInitialHeight)
        {
            torsoCurrentHeight = torsoInitialHeight;
            regenActive = false;
        }
        float torsoHeightRatio = torsoCurrentHeight / torsoInitialHeight;
        torso.localScale = new Vector3(torso.localScale.x, torsoHeightRatio, torso.localScale.z);
    }

    /// <summary>
    /// Moves a limb's y scale 12 per second toward 0 or 1, so a full change takes about 1/12
    /// second; clamping also sets x and z scale to 1.
    /// </summary>
    void ScaleLegs(int armIndex, bool shrink)
    {
		float multiplier = (shrink) ? -1f : 1f;
        arms[armIndex].localScale += new Vector3(0f, multiplier * 12f * Time.deltaTime, 0f);
		if (arms[armIndex].localScale.y > 1f)
        {
			arms[armIndex].localScale = new Vector3(1f, 1f, 1f);
        }
		else if (arms[armIndex].localScale.y < 0f)
        {
			arms[armIndex].localScale = new Vector3(1f, 0f, 1f);
        }
    }

    public void ClearSparkles()
    {
        sparkles.Clear();
    }

    /// <summary>
    /// Sets one organ's sprite and copies it into the blur-effect slot with the same Organ number.
    /// Every limb uses sprite 2 of the chosen set, and its rope takes sprite 3's texture;
    /// colorIndex must be a valid set index.
    /// </summary>
    public void SetOrganSprite(Organ organ, int colorIndex)
    {
        if (organ == Organ.TORSO)
        {
            spriteRenderers[0].sprite = allSpriteSets[colorIndex][0];
            blurEffect.SetSprite((int)organ, allSpriteSets[colorIndex][0]);
        }
        else if (organ == Organ.HEAD)
        {
            spriteRenderers[1].sprite = allSpriteSets[colorIndex][1];
            blurEffect.SetSprite((int)organ, allSpriteSets[colorIndex][1]);
        }
        else if (organ == Organ.ARM_1)
        {
            spriteRenderers[2].sprite = allSpriteSets[colorIndex][2];
            blurEffect.SetSprite((int)organ, allSpriteSets[colorIndex][2]);
            // Only the rope's first material is kept, with its main texture replaced by the whole
            // texture behind sprite 3.
            Material[] materials = new Material[1];
            materials[0] = lineRenderers[0].materials[0];
            materials[0].SetTexture("_MainTex", allSpriteSets[colorIndex][3].texture);
            lineRenderers[0].materials = materials;
        }
        else if (organ == Organ.ARM_2)
        {
            spriteRenderers[3].sprite = allSpriteSets[colorIndex][2];
            blurEffect.SetSprite((int)organ, allSpriteSets[colorIndex][2]);
            Material[] materials = new Material[1];
            materials[0] = lineRenderers[1].materials[0];
            materials[0].SetTexture("_MainTex", allSpriteSets[colorIndex][3].texture);
            lineRenderers[1].materials = materials;
        }
        else if (organ == Organ.ARM_3)
        {
            spriteRenderers[4].sprite = allSpriteSets[colorIndex][2];
            blurEffect.SetSprite((int)organ, allSpriteSets[colorIndex][2]);
            Material[] materials = new Material[1];
            materials[0] = lineRenderers[2].materials[0];
            materials[0].SetTexture("_MainTex", allSpriteSets[colorIndex][3].texture);
            lineRenderers[2].materials = materials;
        }
        else if (organ == Organ.ARM_4)
        {
            spriteRenderers[5].sprite = allSpriteSets[colorIndex][2];
            blurEffect.SetSprite((int)organ, allSpriteSets[colorIndex][2]);
            Material[] materials = new Material[1];
            materials[0] = lineRenderers[3].materials[0];
            materials[0].SetTexture("_MainTex", allSpriteSets[colorIndex][3].texture);
            lineRenderers[3].materials = materials;
        }
    }

    /// <summary>
    /// Snapshots world position and rotation of all six organs plus the local scales of the torso
    /// and lower limbs, the parts that change size, then passes them to the blur effect. Above 3
    /// units per second the hand-off waits two scaled physics steps, so the blur trails the body;
    /// otherwise it happens at once.
    /// </summary>
    IEnumerator UpdateOldOrganTransformations()
    {
        Vector3[] oldOrganPositions = new Vector3[6];
        Vector3[] oldOrganRotations = new Vector3[6];
        Vector3[] oldOrganScales = new Vector3[3];
        oldOrganPositions[0] = torso.position;
        oldOrganPositions[1] = head.position;
        oldOrganPositions[2] = arms[0].position;
        oldOrganPositions[3] = arms[1].position;
        oldOrganPositions[4] = arms[2].position;
        oldOrganPositions[5] = arms[3].position;
        oldOrganRotations[0] = torso.eulerAngles;
        oldOrganRotations[1] = head.eulerAngles;
        oldOrganRotations[2] = arms[0].eulerAngles;
        oldOrganRotations[3] = arms[1].eulerAngles;
        oldOrganRotations[4] = arms[2].eulerAngles;
        oldOrganRotations[5] = arms[3].eulerAngles;
        oldOrganScales[0] = torso.localScale;
        oldOrganScales[1] = arms[2].localScale;
        oldOrganScales[2] = arms[3].localScale;
        if (body.velocity.magnitude > 3f)
            yield return new WaitForSeconds(2f * Time.fixedDeltaTime);
        blurEffect.SetEffectTransformations(oldOrganPositions, oldOrganRotations, oldOrganScales);
    }

    /// <summary>
    /// Called by Invoke 2.5 seconds after the head launches, and passes on to the manager's
    /// restart.
    /// </summary>
    void GameOver()
    {
        gameManager.ClickRestart();
    }

    /// <summary>
    /// Spawns the floatingText prefab half a unit above the head; the prefab must carry a
    /// FloatingText component.
    /// </summary>
    public void SpawnFloatingText(string text)
    {
        Vector3 headPosition = head.position + new Vector3(0f, 0.5f, 0f);
        FloatingText floatText = Instantiate(floatingText, headPosition, new Quaternion()).GetComponent<FloatingText>();
        floatText.SetText(text);
    }

    /// <summary>
    /// Revives after a continue: sets the torso to half height, levels the robot, clears the
    /// rope-cut flag and grants 0.75 seconds of immunity. askedToContinue stays set, so a later
    /// drop under 0.11 launches the head without a second prompt.
    /// </summary>
    public void Heal()
    {
        torsoCurrentHeight = torsoInitialHeight * 0.5f;
        immuneToLaser = true;
        transform.eulerAngles = new Vector3(0f, 0f, 0f);
        Invoke("DisableImmunity", 0.75f);
        fallingDueToPlatformCut = false;
    }

    void DisableImmunity()
    {
        immuneToLaser = false;
    }

}
