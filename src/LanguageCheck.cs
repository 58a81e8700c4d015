/*
 * Replaces a label's text with an entry from a child LanguageUILabel. The entry is a textArray
 * item whose first entry's text contains the label's current text. Update reruns the check
 * whenever the shown text no longer matches the last replacement.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageCheck : MonoBehaviour
{
  string selectedTxt;

  void Start ()
  {
    DoCheck ();
  }

  public void DoCheck ()
  {
    LanguageUILabel languageLabel = GetComponentInChildren<LanguageUILabel> ();
    Text itemText = GetComponentInChildren<Text> ();

    for (int i = 0; i < languageLabel.textArray.Count; i++) {
      // Every item is tested, so when several match, the last one's text wins.
      if (languageLabel.textArray[ i ].entries[0].text.Contains (itemText.text)) {
        itemText.text = languageLabel.textArray[ i ].text;
        selectedTxt = languageLabel.textArray[ i ].text;
      }
    }
  }

  void Update ()
  {
    // Until a first match has set selectedTxt, Update does nothing.
    if (selectedTxt != string.Empty && selectedTxt != null) {
      Text itemText = GetComponentInChildren<Text> ();
      if (itemText.text != selectedTxt) {
        DoCheck ();
      }
    }
  }
}
