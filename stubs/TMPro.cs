// Stand-in for TextMesh Pro (TMPro): text components that hold what they show.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Center
    }

    public class TMP_Text : Behaviour
    {
        public string text = string.Empty;
        public Color color = Color.white;
        public float fontSize = 36;
        public TextAlignmentOptions alignment;
    }

    // Text drawn in the world, such as on the question platforms.
    public class TextMeshPro : TMP_Text
    {
    }

    // Text on the canvas.
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
