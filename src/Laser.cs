/*
 * Moves the laser vertically on each physics step in every mode other than classic. In
 * multiple-choice mode it also creeps upward slowly. ChangeMoveDistanceBy starts a fast move up or
 * down, which runs until the requested distance is covered or the laser nears the robot's head.
 * Height is floored at 2. In true/false mode two platform sprites follow the laser's height.
 * SetGameMode must run before the first physics step in true/false mode, because it looks up those
 * sprites.
 */
using UnityEngine;

public class Laser : MonoBehaviour {

    private GameManager.GameMode gameMode;
    private const float SPEED_SLOW_Y = 0.15f;
    private const float SPEED_FAST_MULTIPLE_CHOICES_Y = 5f;
    private const float SPEED_FAST_TRUE_FALSE_Y = 2;
    private float speedFast;
    private float answerDistanceToMove;
    private bool fastMoving;
    private float currentAnswerDistance;
    private float fastMoveCofactor;
    private Transform head;
    public GameObject floatingText;
    private Transform platformLaserTrue;
    private Transform platformLaserFalse;
    private float diffYBetweenPlatformLasers;

    void Start() {
        head = GameObject.Find("Robot/Head").transform;
    }

    void FixedUpdate() {
        if (gameMode != GameManager.GameMode.CLASSIC) {
            // Only multiple-choice mode drifts upward by itself, so true/false mode moves only on
            // answers.
            if (gameMode == GameManager.GameMode.MULTIPLE_CHOICE) {
                transform.Translate(0, Time.deltaTime * SPEED_SLOW_Y, 0, Space.World);
            }

            if (fastMoving) {
                // Direction comes from the cofactor and magnitude from speedFast. For example,
                // ChangeMoveDistanceBy(-1) in multiple-choice mode moves 5 units per second
                // downward and stops after about 0.2 seconds, possibly slightly overshooting on
                // the last step.
                transform.Translate(0, Time.deltaTime * fastMoveCofactor * speedFast, 0, Space.World);
                currentAnswerDistance += Time.deltaTime * speedFast;
                // The distance counter only grows, so it is compared with the absolute target.
                if (currentAnswerDistance > Mathf.Abs(answerDistanceToMove)) {
                    fastMoving = false;
                }
            }

            // A downward fast move that reaches the floor keeps running, clamped, until its
            // distance is used up.
            if(transform.position.y < 2) {
                transform.position = new Vector3(transform.position.x, 2, transform.position.z);
            } else if(transform.position.y > head.position.y - 0.2f) {
                // Only the fast move stops here; the slow drift in multiple-choice mode continues.
                fastMoving = false;
            }

            if(gameMode == GameManager.GameMode.TRUE_FALSE) {
                platformLaserTrue.position = new Vector3(platformLaserTrue.position.x, transform.position.y - diffYBetweenPlatformLasers, platformLaserTrue.position.z);
                platformLaserFalse.position = new Vector3(platformLaserFalse.position.x, transform.position.y - diffYBetweenPlatformLasers, platformLaserFalse.position.z);
            }
        }
    }

    public void SetGameMode(GameManager.GameMode gameMode, GameObject platformLaserTrue, GameObject platformLaserFalse) {
        this.gameMode = gameMode;
        if(gameMode == GameManager.GameMode.TRUE_FALSE) {
            this.platformLaserTrue = platformLaserTrue.transform.Find("TrueFalseLaser/Sprite");
            this.platformLaserFalse = platformLaserFalse.transform.Find("TrueFalseLaser/Sprite");
            // The vertical gap is captured once, so the sprites keep it as the laser moves.
            diffYBetweenPlatformLasers = transform.position.y - this.platformLaserTrue.position.y;
            speedFast = SPEED_FAST_TRUE_FALSE_Y;
        } else if(gameMode == GameManager.GameMode.MULTIPLE_CHOICE) {
            speedFast = SPEED_FAST_MULTIPLE_CHOICES_Y;
        }
    }

    public void ChangeMoveDistanceBy(float y) {
        fastMoving = true;
        currentAnswerDistance = 0;
        answerDistanceToMove = y;
        // A y of 0 counts as upward and ends after the first step that advances time.
        fastMoveCofactor = y < 0 ? -1 : 1;
    }

    public void SpawnFloatingText(string text) {
        // The text spawns half a unit above the laser.
        Vector3 position = transform.position + new Vector3(0f, 0.5f, 0f);
        FloatingText f = Instantiate(floatingText, position, new Quaternion()).GetComponent<FloatingText>();
        f.SetText(text);
    }
}
