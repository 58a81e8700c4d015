/*
 * Writes a LanguageText into the nearest Text on enable and on each language change, and can also
 * step through textArray.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LanguageUILabel : MonoBehaviour
{
    private Text textUI;

    public LanguageText text;

    public List<LanguageText> textArray = new List<LanguageText>();
    private int index = 0;

    void Awake()
    {
        textUI = GetComponentInParent<Text>();
    }

    void OnEnable()
    {
        LanguageManager.OnLanguageChanged += OnLanguageChanged;
        OnLanguageChanged();
    }

    void OnDisable()
    {
        LanguageManager.OnLanguageChanged -= OnLanguageChanged;
    }

    void OnLanguageChanged()
    {
        if (text == null)
            Debug.LogWarning("No language text setted", gameObject);
        else { 
        textUI.text = text.text;
        
            // A typed backslash-n and a real newline both become \r\n; the typed form is checked
            // first.
            if (text.text.Contains("\\n"))
            {
                textUI.text = textUI.text.Replace("\\n", "\r\n");
            }
            else if (text.text.Contains("\n"))
            {
                textUI.text = textUI.text.Replace("\n", "\r\n");
            }
        }
    }

    public void ReloadTxt()
    {
        textUI.text = text.text;
    }

    public void ChangeTextFile()
    {
        // index rises before the read, so the first call shows textArray[1]; LoadingScreen's full
        // chain makes seven calls, reaching index 7.
        index++;
        textUI.text = textArray[index].text;

    }
}
