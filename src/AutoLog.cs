/*
 * Skips the login screen when saved credentials exist. It copies them into the Loader on this
 * object and loads the Loading scene; otherwise it plays the login animation.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AutoLog : MonoBehaviour {
    public Animator loginAnim;
    // Use this for initialization
    void Start () {
        DoAutoLog();
	}

    void DoAutoLog()
    {
        string autoUser = PlayerPrefs.GetString("user");
        string autoPass = PlayerPrefs.GetString("pass");

        // PlayerPrefs returns an empty string for a missing key, so both keys must be stored and
        // non-empty.
        if (autoUser != string.Empty && autoPass != string.Empty)
        {
            //log
            gameObject.GetComponent<Loader>().user = autoUser;
            gameObject.GetComponent<Loader>().pass = autoPass;
            SceneManager.LoadScene("Loading");
        }
        else
        {
            if (loginAnim != null)
            {
                loginAnim.SetTrigger("makeAnim");
            }
        }
    }
}
