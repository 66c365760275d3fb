/*
 * Loads localized menu and hint strings from XML text assets in Resources. ParseXML reads the
 * saved language index from PlayerPrefs and maps it through languageDirs to a resource name. It
 * then fills menuElements and hints from the Element nodes under Game/MainMenu and Game/Hints, in
 * document order. The getters return these arrays, which stay null until ParseXML has run.
 * learnLanguage turns a system language into a Language value, falling back to English.
 */
using UnityEngine;
using System.Xml;

public class XMLParser : MonoBehaviour
{
    string[] menuElements;
    string[] hints;
    /// <summary>
    /// Both arrays are indexed by the Language enum, so their order must match it; for example,
    /// JAPANESE is 2, giving "日本語" and the resource "JAP".
    /// </summary>
    string[] languageNames = new string[11] {   "English", "Deutsch", "日本語", "Türkçe", "Nederlandse", "Español", "Portugues",
                                                "Русский", "한국어", "Français", "Italiano" };
    string[] languageDirs = new string[11] {  "ENG", "GER", "JAP", "TR", "DUT", "SPA", "POR",
                                                "RUS", "KOR", "FR", "ITA" };

    public enum Language
    {
        ENGLISH = 0,
        GERMAN,
        JAPANESE,
        TURKISH,
        DUTCH,
        SPANISH,
        PORTUGUES,
        RUSSIAN,
        KOREAN,
        FRENCH,
        ITALIAN
    }

    //Update on language change
    public void ParseXML()
    {
        // A missing key reads as 0, which selects English.
        Language language = (Language)PlayerPrefs.GetInt("Language");
        // The capacities are fixed: more than 27 menu elements or 8 hints would overrun these
        // arrays, and fewer leave the rest null.
        menuElements = new string[27];
        hints = new string[8];

        TextAsset xmlFile = Resources.Load(languageDirs[(int)language]) as TextAsset;
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, external DTDs or entities are not fetched.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlFile.text);
        // Node order in the file sets each string's array index, which the menu code reads by
        // position.
        XmlNodeList nodes = xmlDoc.DocumentElement.SelectNodes("/Game/MainMenu/Element");

        //Language strings
        for (int i = 0; i < nodes.Count; i++)
            menuElements[i] = nodes[i].InnerText;

        //Hint strings
        nodes = xmlDoc.DocumentElement.SelectNodes("/Game/Hints/Element");
        for (int i = 0; i < nodes.Count; i++)
            hints[i] = nodes[i].InnerText;
    }

    //Assign language type by system language code
    public Language learnLanguage(SystemLanguage lang)
    {
        // Any language not listed here falls back to English.
        if (lang == SystemLanguage.Turkish)
            return Language.TURKISH;
        else if (lang == SystemLanguage.German)
            return Language.GERMAN;
        else if (lang == SystemLanguage.Japanese)
            return Language.JAPANESE;
        else if (lang == SystemLanguage.Dutch)
            return Language.DUTCH;
        else if (lang == SystemLanguage.Spanish)
            return Language.SPANISH;
        else if (lang == SystemLanguage.Portuguese)
            return Language.PORTUGUES;
        else if (lang == SystemLanguage.Russian)
            return Language.RUSSIAN;
        else if (lang == SystemLanguage.Korean)
            return Language.KOREAN;
        else if (lang == SystemLanguage.French)
            return Language.FRENCH;
        else if (lang == SystemLanguage.Italian)
            return Language.ITALIAN;
        else
            return Language.ENGLISH;
    }

    public string[] GetLanguageNames()
    {
        // Returns the stored array itself, not a copy, so edits made by callers change what later
        // callers see.
        return languageNames;
    }

    public string[] GetMenuElements()
    {
        return menuElements;
    }

    public string[] GetHints()
    {
        return hints;
    }
}
