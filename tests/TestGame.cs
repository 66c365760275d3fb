using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

// The engine stand-in is one player per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the Game scene as the start does, on a fresh player with English as its language.
/// </summary>
public static class TestGame
{
    public static GameManager Start()
    {
        Engine.Reset();
        Store.Clear();
        Advertisement.Result = ShowResult.Finished;
        CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        GameScene.Register();
        Engine.LoadScene(GameScene.NAME);
        Engine.Frame();
        return UnityEngine.Object.FindObjectOfType<GameManager>();
    }

    /// <summary>
    /// A command of the start, as the player types it.
    /// </summary>
    public static void Do(string line)
    {
        Assert.True(Program.Run(line), line);
    }

    public static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<TMP_Text>().text;
    }

    /// <summary>
    /// Frames pass until the condition holds.
    /// </summary>
    public static void Until(Func<bool> condition, int maxFrames = 6000)
    {
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i < maxFrames, "still waiting after " + maxFrames + " frames");
            Engine.Frame();
        }
    }

    // Types the answer on the digit pad.
    public static void Type(int answer)
    {
        foreach (char digit in answer.ToString())
        {
            Do("PressNumber " + digit);
        }
    }
}
