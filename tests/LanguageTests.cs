/*
 * Checks the language texts through the XMLParser found in the scene that TestGame.Start loads.
 * One test parses every language index in turn, one drives the ChangeLanguage command and compares
 * the parser's current texts with the menu labels, and one maps system languages to the parser's
 * Language values.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The eleven language files, read by XMLParser as the menu reads them.
/// </summary>
public class LanguageTests
{
    /// <summary>
    /// Start resets the engine and loads the Game scene; C# runs field initializers in textual
    /// order, so the parser lookup below finds the scene object only because this field comes
    /// first.
    /// </summary>
    private readonly GameManager gameManager = Start();
    private readonly XMLParser parser = Object.FindObjectOfType<XMLParser>();

    [Fact]
    public void EveryLanguageFileHoldsAllMenuTextsAndHints()
    {
        for (int language = 0; language < GameManager.NUMBER_OF_LANGUAGES; language++)
        {
            // The test relies on ParseXML reading the Language preference set just before it, so
            // the loop covers indices 0 to NUMBER_OF_LANGUAGES - 1.
            PlayerPrefs.SetInt("Language", language);
            parser.ParseXML();

            Assert.Equal(27, parser.GetMenuElements().Length);
            Assert.All(parser.GetMenuElements(), text => Assert.False(string.IsNullOrWhiteSpace(text)));
            Assert.Equal(8, parser.GetHints().Length);
            Assert.All(parser.GetHints(), text => Assert.False(string.IsNullOrWhiteSpace(text)));
            Assert.Contains("*", parser.GetMenuElements()[10]);
        }
    }

    [Fact]
    public void ChangeLanguageShowsTheNextLanguageAndWrapsToEnglish()
    {
        // The loop starts at 1 because each ChangeLanguage moves on from the previous language;
        // the last pass uses NUMBER_OF_LANGUAGES itself, which the modulo maps to 0, e.g. 11 % 11
        // = 0, so the cycle ends on English.
        for (int language = 1; language <= GameManager.NUMBER_OF_LANGUAGES; language++)
        {
            Do("ChangeLanguage");

            string[] elements = parser.GetMenuElements();
            Assert.Equal(parser.GetLanguageNames()[language % GameManager.NUMBER_OF_LANGUAGES], Text("Canvas/Menu/LanguageButton"));
            // The label joins element 0, a newline and the score, which is 0 on a fresh player.
            Assert.Equal(elements[0] + ":\n0", Text("Canvas/Menu/HighScore"));
            Assert.Equal(elements[2], Text("Canvas/Menu/Operations/Summation/ExplanationSummation"));
            Assert.Equal(parser.GetHints()[0], Text("Canvas/Menu/RobotPanel/Dialogue"));
        }
        Assert.Equal("High Score:\n0", Text("Canvas/Menu/HighScore"));
    }

    [Fact]
    public void SystemLanguageChoosesTheLanguageAndEnglishForAnyOther()
    {
        SystemLanguage[] listed = { SystemLanguage.English, SystemLanguage.German, SystemLanguage.Japanese, SystemLanguage.Turkish,
            SystemLanguage.Dutch, SystemLanguage.Spanish, SystemLanguage.Portuguese, SystemLanguage.Russian, SystemLanguage.Korean,
            SystemLanguage.French, SystemLanguage.Italian };

        // The array order fixes each index: English 0, German 1, and so on up to Italian 10,
        // matching Range(0, 11).
        Assert.Equal(Enumerable.Range(0, 11), listed.Select(language => (int)parser.learnLanguage(language)));
        // A language outside the list falls back to ENGLISH.
        Assert.Equal(XMLParser.Language.ENGLISH, parser.learnLanguage(SystemLanguage.Unknown));
    }
}
