/*
 * At startup, spawns NumberOfNPC yellow "@" text objects, all at the world origin. When SpawnType
 * is 0 each object gets a TextMeshPro component; otherwise it gets a legacy TextMesh drawn with
 * TheFont. Both branches set the same alignment, size, color and text, so the two text components
 * can be compared on equal terms.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        /// <summary>
        /// 0 selects TextMeshPro; any other value selects TextMesh.
        /// </summary>
        public int SpawnType;
        public int NumberOfNPC = 12;
        public Font TheFont;


        void Awake()
        {

        }

        // Use this for initialization
        void Start()
        {
            // Every object is placed at (0,0,0), so they all overlap.
            for (int i = 0; i < NumberOfNPC; i++)
            {
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // The renderer must use the font's material to draw its glyph texture, and
                    // TheFont must be assigned for this branch.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }
    }
}
