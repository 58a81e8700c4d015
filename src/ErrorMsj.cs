/*
 * Recovers from an error according to the active scene. In "Loading" it removes the "Managger"
 * object and the saved credentials, then opens LogIn. In "LogIn" it removes that object and
 * reloads LogIn. Any other scene just reloads itself, and every branch destroys this message
 * first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ErrorMsj : MonoBehaviour {

	public void ResetAfterError () {
		if(SceneManager.GetActiveScene().name == "Loading") {
			GameObject manag = GameObject.Find("Managger");
			Destroy(manag);
			PlayerPrefs.DeleteKey("user");
			PlayerPrefs.DeleteKey("pass");
			DoDestroy();
			SceneManager.LoadScene("LogIn");
		}else if (SceneManager.GetActiveScene().name == "LogIn") {
			GameObject manag = GameObject.Find("Managger");
			Destroy(manag);
			DoDestroy();
			SceneManager.LoadScene("LogIn");
		}else{
			DoDestroy();
			SceneManager.LoadScene(SceneManager.GetActiveScene ().name);
		}
		
	}
	public void DoDestroy () {
		Destroy(gameObject);
	}
}
