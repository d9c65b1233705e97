using System.Collections.Generic;

/// <summary>
/// Texts in the player's language. The keys are the English texts.
/// </summary>
public class Localisation
{
    public static Localisation Inst = new Localisation();

    /// <summary>
    /// Translations of the current language, by English text; empty for English.
    /// </summary>
    public Dictionary<string, string> translations = new Dictionary<string, string>();

    public string GetLocalisedString(string key)
    {
        string text;
        return translations.TryGetValue(key, out text) ? text : key;
    }
}
