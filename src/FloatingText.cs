/*
 * Drifts a text upward, fades it out after fadeTime and destroys it at destroyTime.
 */
using UnityEngine;
using TMPro;

public class FloatingText : MonoBehaviour
{
    public float speedY;
    public float destroyTime; //seconds
    public float fadeTime;
    float timer;
    TextMeshPro textMesh;

    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
        // Uses unscaled time so the fade and destroy still happen while the game is paused.
        timer += Time.unscaledDeltaTime;

        if (timer > fadeTime)
        {
            // For example, with fadeTime 1 and destroyTime 2, a timer of 1.5 gives alpha 0.5.
            float lerpedAlpha = Mathf.Lerp(1, 0, (timer - fadeTime) / (destroyTime - fadeTime));
            textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, lerpedAlpha);
        }

        if(timer > destroyTime)
        {
            Destroy(gameObject);
        }

        transform.Translate(0, speedY * Time.deltaTime, 0, Space.World);
    }

    /// <summary>
    /// Must run before the fade starts, because textMesh is only assigned here.
    /// </summary>
    public void SetText(string message)
    {
        transform.position = new Vector3(0, transform.position.y, 0);
        textMesh = GetComponent<TextMeshPro>();
        textMesh.text = message;
    }
}
