/*
 * Lets static code start coroutines by name on one scene object, handing them a dictionary through
 * a static field. ImageToByte adds a PNG from the persistent data folder to that dictionary as
 * Base64 under "image" and sends it to User.DoEditRequest. After each level load the object adds a
 * Camera or AudioListener when the scene has none, and drops the one it added when there are
 * several.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class StaticCorrutine : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake; both DoCoroutine overloads go through it, so they work only after this
    /// object has woken.
    /// </summary>
    public static StaticCorrutine instance;
    public static Dictionary<string, string> myData;
    AudioListener audioListenerLocal;
    Camera camaraLocal;
    // Use this for initialization
    void Awake () {
        instance = this;
	}

    public static void DoCoroutine(string corrutine)
    {
        instance.StartCoroutine(corrutine);

    }
    public static void DoCoroutine(string corrutine, Dictionary<string, string> data )
    {
        // ImageToByte reads this field, so it must be set before that coroutine starts; a later
        // call replaces it for any coroutine still running.
        myData = data;
        instance.StartCoroutine(corrutine);

    }

    public IEnumerator MyTimer()
    {
        yield return new WaitForSeconds(5);
    }

    public IEnumerator ImageToByte()
    {
        WWW www = new WWW("file:///"+Application.persistentDataPath + "/ProfilePic_01.png");

        yield return www;
        if (www.isDone)
        {
            Texture2D myTexture;
            myTexture = www.texture;

            string base64String = System.Convert.ToBase64String(www.bytes);
            if (myData.ContainsKey("image"))
            {
                myData["image"] = base64String;
            }
            else
            {
                myData.Add("image", base64String);
            }
            User.DoEditRequest(myData);
        }
    }

    void OnLevelWasLoaded()
    {
        AudioListener[] audioListeners;
        Camera[] camaras;

        camaras = FindObjectsOfType<Camera>();
        audioListeners = FindObjectsOfType<AudioListener>();

        
			
		if( camaras.Length == 0 )
		{
			camaraLocal = gameObject.AddComponent<Camera>();
		}
		else if (camaras.Length > 1)
		{
			if(camaraLocal != null)
			{
				Destroy(camaraLocal);
			}
			camaraLocal = null;
		}

		if( audioListeners.Length == 0 )
		{
			audioListenerLocal = gameObject.AddComponent<AudioListener>();
		}
		else if (audioListeners.Length > 1)
		{
			if(audioListenerLocal != null)
			{
				Destroy(audioListenerLocal);
			}
			audioListenerLocal = null;
		}
    }
}
