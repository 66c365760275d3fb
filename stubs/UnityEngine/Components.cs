// Stand-in for Unity's built-in components: camera, renderers and their assets, text mesh,
// particles, animator, audio, canvas group and the 2D physics parts (physics-lite: see Engine).
// Renderers and particles only hold their state; the animator reports triggers and states.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera current { get; internal set; }

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / pixelHeight;
            Vector3 camera = transform.position;
            return new Vector3(camera.x + (position.x - pixelWidth / 2f) * unitsPerPixel, camera.y + (position.y - pixelHeight / 2f) * unitsPerPixel, camera.z + position.z);
        }
    }

    public class Texture2D : Object
    {
    }

    public class Sprite : Object
    {
        public Vector2 pivot;
        public float pixelsPerUnit = 100;
        public Texture2D texture = new Texture2D();

        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

        public void SetTexture(string name, Texture2D value)
        {
            textures[name] = value;
        }
    }

    public class Font : Object
    {
        public Material material = new Material();
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Material sharedMaterial = new Material();

        // Reading materials gives this renderer's own copies.
        public Material[] materials
        {
            get { return new[] { sharedMaterial }; }
            set { sharedMaterial = value[0]; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        private readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    public enum TextAnchor
    {
        MiddleCenter
    }

    public class TextMesh : Component
    {
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color color;
        public string text;

        // A text mesh comes with the renderer that draws it.
        internal override void OnAdded()
        {
            gameObject.AddComponent<MeshRenderer>();
        }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;

        public void Clear()
        {
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        public void SetInteger(string name, int value)
        {
            integers[name] = value;
        }

        // Triggers and states only show among the events: no clip moves anything.
        public void SetTrigger(string name)
        {
            Engine.Events.Add("animation: " + gameObject.name + " " + name);
        }

        public void Play(string stateName)
        {
            Engine.Events.Add("animation: " + gameObject.name + " " + stateName);
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// Every clip played while unmuted is printed as "sound: clip".
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float pitch = 1;

        public void PlayOneShot(AudioClip clip)
        {
            if (!mute && clip != null)
            {
                Engine.Events.Add("sound: " + clip.name);
            }
        }

        public void Play()
        {
            PlayOneShot(clip);
        }

        public void Stop()
        {
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        // Axis-aligned boxes in world units, offset and scale applied.
        internal bool Overlaps(BoxCollider2D other)
        {
            return Mathf.Abs(Center.x - other.Center.x) < Extents.x + other.Extents.x
                && Mathf.Abs(Center.y - other.Center.y) < Extents.y + other.Extents.y;
        }

        internal bool Contains(Vector2 point)
        {
            return Mathf.Abs(point.x - Center.x) <= Extents.x && Mathf.Abs(point.y - Center.y) <= Extents.y;
        }

        private Vector2 Center
        {
            get { return transform.TransformPoint(offset); }
        }

        private Vector2 Extents
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Vector2(Mathf.Abs(scale.x * size.x) / 2f, Mathf.Abs(scale.y * size.y) / 2f);
            }
        }
    }

    public class TargetJoint2D : Behaviour
    {
        public Vector2 target;
        public float frequency = 5;
        public float dampingRatio = 1;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        // A ray of no direction hits the first collider that holds its origin.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return new RaycastHit2D { collider = Object.FindObjectsOfType<BoxCollider2D>().FirstOrDefault(c => c.enabled && c.Contains(origin)) };
        }
    }
}
