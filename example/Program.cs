// The start: the host's part. It loads the Game scene and turns each typed line into a tap on a
// control, a touch, a key or frames, then prints what a player would see and hear.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        GameScene.Register();
        Engine.LoadScene(GameScene.NAME);
        Engine.Frame();
        PrintScreen();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Run(line.Trim()))
            {
                Console.WriteLine("unknown: " + line);
            }
            PrintScreen();
        }
    }

    /// <summary>
    /// Carries out one command of the start; false when it names nothing known.
    /// </summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return false;
        }
        if (words[0] == "frames" && words.Length == 2 && int.TryParse(words[1], out int count))
        {
            Engine.Frames(count);
            return true;
        }
        if (words[0] == "tap" && words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
        {
            Input.Tap(x, y);
        }
        else if (words[0] == "key" && words.Length == 2 && Enum.TryParse(words[1], out KeyCode key))
        {
            Input.Press(key);
        }
        else if (words[0] == "slider" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
        {
            UnityEngine.Object.FindObjectOfType<Slider>().value = value;
        }
        else if (!Press(words[0], words.Length > 1 ? words[1] : null))
        {
            return false;
        }
        Engine.Frame();
        return true;
    }

    // A tap on the control wired to the public method of that name on a scene object.
    private static bool Press(string name, string argument)
    {
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            MethodInfo method = behaviour.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance);
            if (method != null && method.DeclaringType.Assembly != typeof(MonoBehaviour).Assembly
                && method.GetParameters().Length == (argument == null ? 0 : 1))
            {
                object[] arguments = method.GetParameters().Select(p => Convert.ChangeType(argument, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                method.Invoke(behaviour, arguments);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// What a player sees: each visible text, each visible image and sprite with a sprite, then
    /// what happened since the last look.
    /// </summary>
    public static List<string> Screen()
    {
        List<string> lines = new List<string>();
        foreach (GameObject gameObject in Engine.SceneObjects().Where(Visible))
        {
            string faded = Alpha(gameObject) < 1 ? " (faded)" : "";
            foreach (Component shown in gameObject.GetComponents<Component>())
            {
                if (shown is TMP_Text text && text.enabled && text.text.Length > 0)
                {
                    lines.Add(Path(gameObject) + ": " + text.text.Replace("\n", " | ") + faded);
                }
                else if (shown is Text legacyText && legacyText.enabled && legacyText.text.Length > 0)
                {
                    lines.Add(Path(gameObject) + ": " + legacyText.text.Replace("\n", " | ") + faded);
                }
                else if (shown is Image image && image.enabled && image.sprite != null)
                {
                    Button button = gameObject.GetComponent<Button>();
                    lines.Add(Path(gameObject) + ": [" + image.sprite.name + "]" + (button != null && !button.interactable ? " (off)" : "")
                        + (image.color.Equals(Color.white) ? "" : " (tinted)") + faded);
                }
                else if (shown is SpriteRenderer sprite && sprite.enabled && sprite.sprite != null)
                {
                    lines.Add(Path(gameObject) + ": [" + sprite.sprite.name + "]" + faded);
                }
            }
        }
        lines.AddRange(Engine.Events);
        Engine.Events.Clear();
        return lines;
    }

    private static void PrintScreen()
    {
        Screen().ForEach(Console.WriteLine);
        Console.WriteLine();
    }

    // Active, and every canvas group above it lets it show.
    private static bool Visible(GameObject gameObject)
    {
        return Alpha(gameObject) > 0 && gameObject.activeInHierarchy;
    }

    // The lowest alpha of the canvas groups above it; 1 when there are none.
    private static float Alpha(GameObject gameObject)
    {
        float alpha = 1;
        for (Transform node = gameObject.transform; node != null; node = node.parent)
        {
            CanvasGroup group = node.GetComponent<CanvasGroup>();
            if (group != null)
            {
                alpha = Math.Min(alpha, group.alpha);
            }
        }
        return alpha;
    }

    private static string Path(GameObject gameObject)
    {
        Transform parent = gameObject.transform.parent;
        return parent == null ? gameObject.name : Path(parent.gameObject) + "/" + gameObject.name;
    }
}
