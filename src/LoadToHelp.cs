/*
 * When several LoadToHelp components sit on one object, Start destroys all but the last one. It
 * then rewires the object's Button so that a click loads the help scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadToHelp : MonoBehaviour
{
  public void Start ()
  {
    LoadToHelp[] loadHelpButtons = gameObject.GetComponents<LoadToHelp> ();
    if (loadHelpButtons.Length > 1) {

      // The loop stops one short of the end, so with three components it destroys indices 0 and 1
      // and keeps 2.
      for (int i = 0; i < loadHelpButtons.Length - 1; i++) {
        Destroy (loadHelpButtons[ i ]);
      }

      Button button = GetComponent<Button> ();
      if (button != null) {
        button.onClick.RemoveAllListeners ();
        button.onClick.AddListener (() => {DoLoad ();});
      }
    }
  }

  void DoLoad ()
  {
    SceneManager.LoadScene (HelpController.HelpScreenName);
  }
}
