/*
 * Runs every backend HTTP request through Unity's WWW class, using coroutines on one hidden
 * Request object that survives scene loads, and keeps replies on disk so later requests can be
 * served from a file. DoOnServer prefixes the server address and DoCoroutine checks reachability
 * and goes through GetInfoCachedWWW. It then counts the download and copies any SET-COOKIE value
 * into the shared Cookie header. Finally it either logs in again on an unauthorized reply or hands
 * the WWW to the callback. DoOnServerWithCache takes a similar route through GetImageCachedWWW,
 * with its own folder and age limit, and in both caches doLoad saves a network reply to a file
 * named by the URL's MD5 hash. Quitting is held back while any download is counted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Security.Cryptography;
using System.Net;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SimpleJSON;

public class Request : MonoBehaviour
{
    /// <summary>
    /// Prefix added to every relative url by the DoOnServer methods. It is part of the hashed cache
    /// key, so changing it leaves existing cache files unmatched.
    /// </summary>
    public static string server = "http://203.0.113.10/";

    public static string response = "error.AppTimeout";
    public static string apiKey;

    /// <summary>
    /// exit is set once quitting is requested, and downloads counts requests still in flight.
    /// Together they let the last finishing request call Application.Quit.
    /// </summary>
    static bool exit = false;
    static int downloads = 0;
    /// <summary>
    /// Shared by all requests. SetHeader edits it, and each reply's SET-COOKIE value is copied into
    /// its Cookie entry.
    /// </summary>
    static Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
    static Request instance;

    private static int index = 0;

    /// <summary>
    /// Runs on first use of the class and creates the one GameObject that hosts all coroutines.
    /// DontDestroyOnLoad keeps requests running across the Menu scene load that follows an
    /// unauthorized reply.
    /// </summary>
    static Request()
    {
        var go = new GameObject("Request");
        instance = go.GetComponent<Request>() ?? go.AddComponent<Request>();
        DontDestroyOnLoad(instance);
    }

    public static void ResponceError()
    {
        Debug.LogError(response);
    }

    /// <summary>
    /// Sends form.data as the body, so the Info cache never answers this request from a file.
    /// </summary>
    public static void DoOnServer(string url, bool reset, WWWForm form, Action<WWW> callback = null)
    {
        instance.StartCoroutine(DoCoroutine(server + url, reset, form.data, callback));
    }

    public static void DoOnServer(string url, bool reset, byte[] data, Action<WWW> callback = null)
    {
        instance.StartCoroutine(DoCoroutine(server + url, reset, data, callback));
    }

    /// <summary>
    /// Without data this is a GET that may be answered from a cached file up to 96 hours old.
    /// Passing reset as true deletes that file and fetches again.
    /// </summary>
    public static void DoOnServer(string url, bool reset, Action<WWW> callback = null)
    {
        instance.StartCoroutine(DoCoroutine(server + url, reset, null, callback));
    }

    public static void DoOnServer(string url, bool reset, object json, Action<WWW> callback = null)
    {
        var raw = JsonUtility.ToJson(json);
        instance.StartCoroutine(DoCoroutine(server + url, reset, null, callback));
    }

    static IEnumerator DoCoroutine(string url, bool reset, byte[] data, Action<WWW> callback = null)
    {
        if (exit) Application.CancelQuit();

        // With no connection, no request is made and the callback is never called. The loader is
        // removed and a Portuguese or Spanish message is shown, depending on LanguageManager.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Loader.DestroyLoader();
            if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
            {
                ErrorMsj("Por favor, verifique sua conexão com a internet e tente novamente.");
            }
            else
            {
                ErrorMsj("Por favor, verifica tu conexión a internet y vuelve a intentarlo.");
            }  
        }
        else
        {

            WWW www = GetInfoCachedWWW(url, data, requestHeaders, 96, reset);
            downloads++;

            yield return www;

            downloads--;

            if (www.responseHeaders.ContainsKey("SET-COOKIE"))
                requestHeaders["Cookie"] = www.responseHeaders["SET-COOKIE"];

            // A reply containing this text triggers a new login with the credentials stored in
            // PlayerPrefs and loads the Menu scene. The callback is skipped.
            if (www.text.Contains("userunauthorized"))
            {
                var userTemp = PlayerPrefs.GetString("user");
                var passTemp = PlayerPrefs.GetString("pass");
                User.LogIn(userTemp, passTemp);
                SceneManager.LoadScene("Menu");
            }
            else
            {
                if (callback != null)
                    callback(www);
            }
            
            // Completes a quit that OnApplicationQuit postponed, once the last pending request has
            // finished.
            if (exit && downloads == 0)
                Application.Quit();

        }
    }

    // Complete url cache
    public static WWW GetInfoCachedWWW(string url, byte[] postData, Dictionary<string, string> headers, int cacheHours, bool reset)
    {
        if (!Directory.Exists(Application.persistentDataPath + "/Info"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Info");
        }

        string filePath = Application.persistentDataPath + "/Info";
        index++;
        filePath = filePath + "/" + GetHashMD5(url);

        bool web = false;
        WWW www;
        // A reply is served from the file only for a request without post data (the key is the
        // url alone) and while the file is younger than cacheHours.
        bool cached = postData == null && File.Exists(filePath)
            && DateTime.UtcNow.Subtract(File.GetLastWriteTimeUtc(filePath)).TotalHours <= cacheHours;
        if (cached)
        {
            string fullPath;
            if (Application.isEditor)
            {
                fullPath = "file:///" + filePath;
            }
            else
            {
                fullPath = "file://" + filePath;
            }
            www = new WWW(fullPath);

            // reset matters only when a cached file exists. The file is deleted, with its
            // attributes cleared first so a read-only file can go, and the request goes to the
            // network; doLoad then stores the new reply.
            if (reset)
            {
                try
                {
                    File.SetAttributes(filePath, FileAttributes.Normal);
                    File.Delete(filePath);
                }
                catch (IOException e)
                {
                    Debug.Log("ERROR = " + e.Message);
                }
                www = new WWW(url, postData, requestHeaders);
                web = true;
            }


        }
        else
        {
            web = true;
            www = new WWW(url, postData, requestHeaders);
        }

        // doLoad waits on the same WWW the caller yields on. It writes the bytes to filePath only
        // when they came from the network.
        instance.StartCoroutine(doLoad(www, filePath, web));
        return www;


    }

    /// <summary>
    /// A null or empty value removes an existing header and is ignored for a new one. Only a newly
    /// added apiKey header is also saved to PlayerPrefs; replacing an existing one updates only the
    /// static apiKey field.
    /// </summary>
    public static void SetHeader(string myKey, string myValue)
    {
        if (requestHeaders.ContainsKey(myKey))
        {
            if (string.IsNullOrEmpty(myValue) || myValue.Equals(string.Empty))
            {
                requestHeaders.Remove(myKey);
            }
            else
            {
                requestHeaders[myKey] = myValue;
                if(myKey == "apiKey")
                {
                    apiKey = myValue;
                }
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(myValue) && !myValue.Equals(string.Empty))
            {
                requestHeaders.Add(myKey, myValue);
                if (myKey == "apiKey")
                {
                    apiKey = myValue;
                    PlayerPrefs.SetString("apiKey", myValue);
                    PlayerPrefs.Save();
                }
            }
        }
    }

    public static void ClearHeaders()
    {
        requestHeaders.Clear();
    }

    /// <summary>
    /// Postpones quitting while any request is counted. The coroutines call Application.Quit when
    /// downloads returns to zero.
    /// </summary>
    public void OnApplicationQuit()
    {
        exit = true;

        if (downloads > 0)
            Application.CancelQuit();
    }

    /// <summary>
    /// Uses the Stickers folder cache with a configurable age, 96 hours by default. It has no
    /// reachability check, reset option or unauthorized-reply handling.
    /// </summary>
    public static void DoOnServerWithCache(string url, Action<WWW> callback = null, int cacheHours = 96)
    {
        instance.StartCoroutine(DoCoroutineWithCache(server + url, null, cacheHours, callback));
    }

    static IEnumerator DoCoroutineWithCache(string url, byte[] data, int cacheHours, Action<WWW> callback = null)
    {
        if (exit) Application.CancelQuit();

        WWW www = GetImageCachedWWW(url, data, requestHeaders, cacheHours);
        downloads++;

        yield return www;

        downloads--;

        if (www.responseHeaders.ContainsKey("SET-COOKIE"))
            requestHeaders["Cookie"] = www.responseHeaders["SET-COOKIE"];

        if (callback != null)
            callback(www);

        if (exit && downloads == 0)
            Application.Quit();
    }

    //Image Cache Version 3.1
    public static WWW GetImageCachedWWW(string url, byte[] postData, Dictionary<string, string> headers, int cacheHours)
    {



        if (!Directory.Exists(Application.persistentDataPath + "/Stickers"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Stickers");
        }
        string filePath = Application.persistentDataPath + "/Stickers";
        // URLs containing "gray" get a "gray" prefix on their file name, which marks those files
        // within the folder.
        if (url.Contains("gray"))
        {
            filePath = filePath + "/" + "gray" + GetHashMD5(url);
        }
        else
        {
            filePath = filePath + "/" + GetHashMD5(url);
        }

        bool web = false;
        WWW www;
        bool cached = false;

        // A file stays fresh while its last write is at most cacheHours old. With 96, a file
        // written 100 hours ago is fetched again and overwritten by doLoad. Unlike the Info cache,
        // post data does not stop a file from being used.
        if (File.Exists(filePath))
        {
            DateTime lastWriteTime = File.GetLastWriteTimeUtc(filePath);
            DateTime current = DateTime.UtcNow;
            var timeSpan = current.Subtract(lastWriteTime);
            if (timeSpan.TotalHours > cacheHours)
            {
                cached = false;
            }
            else
            {
                cached = true;
            }
        }

        if (cached)
        {
            string fullPath;
            if (Application.isEditor)
            {
                fullPath = "file:///" + filePath;

            }
            else
            {
                fullPath = "file://" + filePath;
            }
            www = new WWW(fullPath);
        }
        else
        {
            web = true;
            www = new WWW(url, postData, requestHeaders);
        }
        instance.StartCoroutine(doLoad(www, filePath, web));
        return www;
    }

    static IEnumerator doLoad(WWW www, string filePath, bool web)
    {
        yield return www;

        if (www.error == null)
        {
            if (web)
            {
                File.WriteAllBytes(filePath, www.bytes);
            }
            else
            {
                Debug.Log("Cache Load ");
            }


        }
        else
        {
            Debug.Log("WWW ERROR " + www.error);
        }





    }

    public static void ClearAllStickersCacheFile()
    {
        if (Directory.Exists(Application.persistentDataPath + "/Stickers"))
        {
            string[] files = Directory.GetFiles(Application.persistentDataPath + "/Stickers");
            for (int i = 0; i < files.Length; i++)
            {
                // Clearing attributes first lets File.Delete remove files marked read-only, which
                // it would otherwise refuse.
                File.SetAttributes(files[i], FileAttributes.Normal);
                File.Delete(files[i]);
            }
        }
    }

    public static void ClearAllInfoCacheFiles()
    {
        if (Directory.Exists(Application.persistentDataPath + "/Info"))
        {
            string[] files = Directory.GetFiles(Application.persistentDataPath + "/Info");
            for (int i = 0; i < files.Length; i++)
            {
                File.SetAttributes(files[i], FileAttributes.Normal);
                File.Delete(files[i]);
            }
        }
    }

    /// <summary>
    /// url must be the full address with server included, the same string GetInfoCachedWWW hashed,
    /// or the file name will not match.
    /// </summary>
    public static void clearCacheFile(string url)
    {
        // The folder where GetInfoCachedWWW keeps the replies.
        string filePath = Application.persistentDataPath + "/Info";
        filePath = filePath + "/" + GetHashMD5(url);
        bool cached = File.Exists(filePath);
        if (cached)
        {
            File.Delete(filePath);
            Debug.Log("Cache Delete" + filePath);
        }


    }
    /// <summary>
    /// Produces the cache file name: the MD5 of the string's ASCII bytes, written as uppercase hex
    /// pairs joined by hyphens. ASCIIEncoding turns each non-ASCII character into '?', so URLs
    /// differing only in such characters share one file.
    /// </summary>
    public static string GetHashMD5(string str)
    {
        ASCIIEncoding encoder = new ASCIIEncoding();
        byte[] bytes = encoder.GetBytes(str);
        MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
        byte[] hash = provider.ComputeHash(bytes);
        return BitConverter.ToString(hash);
    }

    /// <summary>
    /// Needs an active GameObject named "Canvas" and an "ErrorMsj" prefab under Resources. After
    /// parenting, the popup is centered and its scale reset to one.
    /// </summary>
    static void ErrorMsj(string error)
    {
        var errorPopup = Instantiate(Resources.Load("ErrorMsj"), GameObject.Find("Canvas").transform) as GameObject;
        errorPopup.GetComponentInChildren<Text>().text = error;
        errorPopup.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        errorPopup.GetComponent<RectTransform>().localScale = Vector3.one;
    }

}
