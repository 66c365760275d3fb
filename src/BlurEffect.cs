/*
 * Holds references to a figure's named child parts so other code can pose them and swap their
 * sprites. Awake looks up the torso, head and four arms by child name. So the children named
 * Torso, Head and Arm1 to Arm4 must exist before either public method is called.
 */
using UnityEngine;

public class BlurEffect : MonoBehaviour
{
    private Transform head;
    private Transform[] arms;
    private Transform torso;

    private void Awake()
    {
        torso = transform.Find("Torso");
        head = transform.Find("Head");
        arms = new Transform[4];
        arms[0] = transform.Find("Arm1");
        arms[1] = transform.Find("Arm2");
        arms[2] = transform.Find("Arm3");
        arms[3] = transform.Find("Arm4");
    }

    /// <summary>
    /// Positions and rotations need at least six entries, in the order torso, head, Arm1, Arm2,
    /// Arm3, Arm4. Scales needs at least three entries, and only the torso, Arm3 and Arm4 take one.
    /// Positions and rotations are world values, while scales are local.
    /// </summary>
    public void SetEffectTransformations(Vector3[] positions, Vector3[] rotations, Vector3[] scales)
    {
        torso.position = positions[0];
        head.position = positions[1];
        arms[0].position = positions[2];
        arms[1].position = positions[3];
        arms[2].position = positions[4];
        arms[3].position = positions[5];

        torso.eulerAngles = rotations[0];
        head.eulerAngles = rotations[1];
        arms[0].eulerAngles = rotations[2];
        arms[1].eulerAngles = rotations[3];
        arms[2].eulerAngles = rotations[4];
        arms[3].eulerAngles = rotations[5];

        torso.localScale = scales[0];
        arms[2].localScale = scales[1];
        arms[3].localScale = scales[2];
    }

    /// <summary>
    /// organIndex uses the same order as the arrays above (0 torso, 1 head, 2 to 5 for Arm1 to
    /// Arm4). Any other value leaves sr null before the assignment.
    /// </summary>
    public void SetSprite(int organIndex, Sprite sprite)
    {
        SpriteRenderer sr = null;
        if (organIndex == 0) //torso
            sr = torso.GetComponent<SpriteRenderer>();
        else if (organIndex == 1)
            sr = head.GetComponent<SpriteRenderer>();
        else if (organIndex == 2)
            sr = arms[0].GetComponent<SpriteRenderer>();
        else if (organIndex == 3)
            sr = arms[1].GetComponent<SpriteRenderer>();
        else if (organIndex == 4)
            sr = arms[2].GetComponent<SpriteRenderer>();
        else if (organIndex == 5)
            sr = arms[3].GetComponent<SpriteRenderer>();
        sr.sprite = sprite;
    }
}
