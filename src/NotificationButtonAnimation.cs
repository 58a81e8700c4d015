/*
 * Loads the named scene two seconds after being asked. Deactivating or destroying this object
 * before then stops the coroutine, and the load never happens.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class NotificationButtonAnimation : MonoBehaviour
{
  public void DoLoadSceneAndWaitForAnim(string scene)
  {
    StartCoroutine(DoLoad(scene));
  }

  IEnumerator DoLoad(string scene)
  {
    yield return new WaitForSeconds(2f);
    SceneManager.LoadScene(scene);
  }
}
