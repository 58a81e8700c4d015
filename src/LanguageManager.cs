/*
 * Keeps the chosen language in PlayerPrefs and serves localized texts from the currentTexts list
 * of the component that last ran Awake. Setting Language saves the choice and raises
 * OnLanguageChanged, which the UI label and image components use to redraw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LanguageManager : MonoBehaviour
{
    const string LanguageKey = "lang";
    public static LanguageManager instance;
    public static int languageID;

    public enum LanguagesIds
    {
        PORTUGUESE = 28
    }

    [SerializeField]
    private List<LanguageText> currentTexts;

    /// <summary>
    /// Reads the stored choice every time and, when nothing is saved, uses the device language;
    /// languageID takes the language returned.
    /// </summary>
    public static SystemLanguage Language
    {
        get
        {
            var lang = PlayerPrefs.GetInt(LanguageKey, -1);
            // -1 marks that nothing is saved; a saved value wins over the device language.
            languageID = (lang >= 0) ? lang : (int)Application.systemLanguage;
            return (SystemLanguage)languageID;
        }
        set
        {
            PlayerPrefs.SetInt(LanguageKey, (int)value);
            if (OnLanguageChanged != null)
                OnLanguageChanged();
        }
    }

    public static LanguageText GetTextAsset(string name)
    {
        if (instance == null)
            return null;

        // Matches by asset name and returns the first match, or null when none matches.
        return instance.currentTexts.Find(t => t.name == name);
    }

    public static string GetText(string name)
    {
        var asset = GetTextAsset(name);
        return asset != null ? asset.text : null;
    }

    public static System.Action OnLanguageChanged;

    void Awake()
    {
        instance = this;
    }
}
