/*
 * Stores one text per language as an asset, read through text for the current language or through
 * Get for a given one.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Languages/Text")]
public class LanguageText : ScriptableObject
{
    [System.Serializable]
    public class LanguageTextEntry
    {
        public SystemLanguage language;
        public string text;

        public LanguageTextEntry(SystemLanguage lang, string t)
        {
            language = lang;
            text = t;
        }
    }

    public List<LanguageTextEntry> entries = new List<LanguageTextEntry>();

    public string Get(SystemLanguage language)
    {
        var entry = entries.Find(e => e.language == language);
        return entry == null ? null : entry.text;
    }

    /// <summary>
    /// A language already present gets its entry's text changed; any other is appended.
    /// </summary>
    public void Set(SystemLanguage language, string text)
    {
        for (int i = 0; i < entries.Count; i++)
        {
            var entry = entries[i];
            if (entry.language != language)
                continue;

            // Only the first entry for the language is updated, and the method returns right after
            // it.
            if (!entry.text.Equals(text))
                entry.text = text;
            return;
        }

        entries.Add(new LanguageTextEntry(language, text));
    }

    public string text
    {
        get
        {
            // An empty list shows the asset name in brackets; for example, an asset named Title
            // shows "[Title]".
            if (entries.Count == 0)
                return "[" + name + "]"; // fallback

            for (int i = 0; i < entries.Count; i++)
            {
                var entry = entries[i];
                if (entry.language == LanguageManager.Language)
                    return entry.text;
            }

            // When no entry matches the current language, the first entry is used, so entry order
            // decides the default.
            return entries[0].text;
        }
    }
}
