/*
 * Carries the typed user name and password from the login screens into the Loading scene,
 * surviving scene loads, and manages one shared loading popup under Canvas.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class Loader : MonoBehaviour
{
    public static GameObject prefabReference;
    public string user;
    public string pass;

    public InputField iUser;
    public InputField iPass;

    public Dictionary<string, string> userInfo = new Dictionary<string, string>();
    public List<Dictionary<string, string>> rankInfo = new List<Dictionary<string, string>>();

    void Start()
    {
        // Kept across scenes so that LoadingScreen can read user and pass from the Managger
        // object.
        DontDestroyOnLoad(this);
    }

    public void SaveUser()
    {
        user = iUser.text;
        pass = iPass.text;

    }

    public void SaveUserReg(InputField myUser)
    {
        user = myUser.text;
    }

    public void SavePassReg(InputField myPass)
    {
        pass = myPass.text;
    }

    public void GoToLoader()
    {
        SceneManager.LoadScene("Loading");
    }

    public static void InstanceLoader()        /// POPUP DE CARGA
    {
        // Only one popup exists at a time; a destroyed popup counts as missing through Unity's
        // null check.
        if (prefabReference)
        {
            return;
        }

        prefabReference = Instantiate(Resources.Load("Loading")) as GameObject;

        // Position and scale are reset after parenting, so the popup sits centred at normal size.
        prefabReference.transform.parent = GameObject.Find("Canvas").transform;
        prefabReference.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
        prefabReference.GetComponent<RectTransform>().localScale = Vector3.one;
    }

    public static void DestroyLoader()
    {
        // Destroy takes effect at the end of the frame, so an InstanceLoader call in the same
        // frame still sees the old popup and returns.
        if (prefabReference)
        {
            Destroy(prefabReference);
        }
    }

}
