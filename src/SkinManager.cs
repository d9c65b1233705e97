/*
 * Keeps owned character names in memory, loaded on first access from one PlayerPrefs string joined
 * with '|'. UnlockChar changes only the in-memory list; SavePurchases writes it back and saves
 * prefs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The characters the player owns, kept in PlayerPrefs.
/// </summary>
public static class SkinManager
{
    const string PrefsKey = "UnlockedCharacters";
    static List<string> unlocked;

    public static List<string> unlockedCharacters
    {
        get
        {
            if (unlocked == null)
            {
                unlocked = new List<string>();
                string saved = PlayerPrefs.GetString(PrefsKey);
                // A missing or empty save gives an empty list rather than a list holding one empty
                // name.
                if (!string.IsNullOrEmpty(saved))
                {
                    unlocked.AddRange(saved.Split('|'));
                }
            }
            return unlocked;
        }
    }

    public static void UnlockChar(string name)
    {
        if (!unlockedCharacters.Contains(name))
        {
            unlockedCharacters.Add(name);
        }
    }

    public static void UnlockChar(GameSkin skin)
    {
        UnlockChar(skin.name);
    }

    public static void SavePurchases()
    {
        // Names are written in list order, so a reload gives the same order.
        PlayerPrefs.SetString(PrefsKey, string.Join("|", unlockedCharacters));
        PlayerPrefs.Save();
    }
}
