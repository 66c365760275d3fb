// Stand-in for the PlayerPrefsX script (bool arrays in PlayerPrefs): each array is stored through
// PlayerPrefs as a string of 0s and 1s.
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
    public static void SetBoolArray(string key, bool[] boolArray)
    {
        PlayerPrefs.SetString(key, new string(boolArray.Select(b => b ? '1' : '0').ToArray()));
    }

    public static bool[] GetBoolArray(string key)
    {
        return PlayerPrefs.GetString(key).Select(c => c == '1').ToArray();
    }
}
