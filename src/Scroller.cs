/*
 * Scrolls the object upward from its start and wraps back every tileSizeZ units.
 */
using UnityEngine;

public class Scroller : MonoBehaviour {
    Vector3 startPosition;
    public float scrollSpeed;
    public float tileSizeZ = 1f;

    void Start() {
        startPosition = transform.position;
    }

    void Update() {
        // For example, speed 0.5 at 3 seconds gives 1.5, which wraps to 0.5.
        float newPosition = Mathf.Repeat(Time.time * scrollSpeed, tileSizeZ);
        transform.position = startPosition + Vector3.up * newPosition;
    }
}
