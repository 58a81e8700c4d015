/*
 * Maps languages to sprites for LanguageUIImage; both properties scan entries for the current
 * LanguageManager.Language.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Languages/Sprite")]
public class LanguageSprite : ScriptableObject
{
    [System.Serializable]
    public class LanguageSpriteEntry
    {
        public SystemLanguage language;
        public Sprite sprite;
    }

    public LanguageSpriteEntry[] entries;

    public bool hasEntry
    {
        get
        {
            for (int i = 0; i < entries.Length; i++)
            {
                var entry = entries[i];
                // Language is read again on each loop pass, and each read goes to PlayerPrefs.
                if (entry.language == LanguageManager.Language)
                    return true;
            }
            return false;
        }
    }

    public Sprite sprite
    {
        get
        {
            for (int i = 0; i < entries.Length; i++)
            {
                var entry = entries[i];
                if (entry.language == LanguageManager.Language)
                    return entry.sprite;
            }

            // Without a match the sprite is null, not a default entry.
            return null;
        }
    }
}
