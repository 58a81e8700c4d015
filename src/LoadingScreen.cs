/*
 * Runs the Loading scene: it logs in with the credentials held by the Loader on the Managger
 * object, then loads data step by step. Log handles the profile picture and then calls
 * Desafios.RankingDesafios. LoadRank begins a chain in which each step raises the progress target
 * and starts the next manager's InitialLoad, with the following step as its callback. The chain
 * covers progress data, purchases, friends, notifications, the album check and the tutorial, and
 * ends in the Menu scene, while Update eases the bar toward the current target.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class LoadingScreen : MonoBehaviour
{
    public Image barraFill;
    public Loader managger;
    public Text loadingText;
    public LanguageUILabel loadingLanguageText;

    public float lerpSpeed;
    private float destFill;
    /// <summary>
    /// Each step sets multi to lerpSpeed / (1 / destFill), which is lerpSpeed times destFill. Both
    /// stay 0 until the first step, so the bar does not move before then.
    /// </summary>
    private float multi;

    public GameObject tutorial;

    public void Start()
    {
        managger = GameObject.Find("Managger").GetComponent<Loader>();
        if (Request.apiKey != null)
        {
            User.LogIn(managger.user, managger.pass);
        }
        else
        {
            User.LogIn(managger.user, managger.pass);
        }
    }

    private void Log()
    {
        // Each step advances the loading label to the next text in its list.
        loadingLanguageText.ChangeTextFile();


        destFill = 0.2f;
        multi = lerpSpeed / (1.0f / destFill);


        // The picture is downloaded again only when the server's image name differs from the
        // cached one (a failed download forgets the name); either way the chain goes on to
        // RankingDesafios.
        if ((PlayerPrefs.GetString("profilePicName") != User.userData["image"]))
        {
            StartCoroutine("SaveProfilePic");
            PlayerPrefs.SetString("profilePicName", User.userData["image"]);
            PlayerPrefs.Save();
        }
        else
        {
            Desafios.RankingDesafios();
        }
    }

    IEnumerator SaveProfilePic()
    {

        Texture2D profilePic = new Texture2D(500, 500, TextureFormat.ARGB32, false);
        // The URL is the server address followed by the stored image name.
        string url = Request.server + User.userData["image"];
        WWW www = new WWW(url);
        yield return www;
        string dest = Application.persistentDataPath + "/ProfilePic_01.png";
        if (string.IsNullOrEmpty(www.error))
        {
            File.WriteAllBytes(dest, www.bytes);
        }
        else
        {
            // The old picture stays, and the name is forgotten so the next log in tries again.
            PlayerPrefs.DeleteKey("profilePicName");
            PlayerPrefs.Save();
        }
        // Runs after success and failure alike, so the loading goes on even without a new picture.
        Desafios.RankingDesafios();
    }

    void LoadRank()
    {

        loadingLanguageText.ChangeTextFile();


        destFill = 0.4f;
        multi = lerpSpeed / (1.0f / destFill);


        StartCoroutine(ProgressDataManager.InitialLoad(new System.Action(LoadPurchaseModule)));

    }

    void LoadPurchaseModule()
    {
        loadingLanguageText.ChangeTextFile();


        destFill = 0.5f;
        multi = lerpSpeed / (1.0f / destFill);

        StartCoroutine(PurchaseManager.InitialLoad(new System.Action(LoadFriends)));

    }

    void LoadFriends()
    {
        loadingLanguageText.ChangeTextFile();


        destFill = 0.6f;
        multi = lerpSpeed / (1.0f / destFill);
        StartCoroutine(FriendDataManager.InitialLoad(new System.Action(LoadNotifications)));
    }

    void LoadNotifications()
    {
        loadingLanguageText.ChangeTextFile();


        destFill = 0.7f;
        multi = lerpSpeed / (1.0f / destFill);
        StartCoroutine(NotificationManager.InitialLoad(3, new System.Action(LoadTutorials)));
    }

    void LoadTutorials()
    {
        // LookForAlbum is called directly and takes no callback; the tutorial step starts right
        // after it.
        FindObjectOfType<CheckForAlbum>().LookForAlbum();
        StartCoroutine(LoadTutos());
    }

    IEnumerator LoadTutos()
    {
        loadingLanguageText.ChangeTextFile();


        destFill = 0.8f;
        multi = lerpSpeed / (1.0f / destFill);

        tutorial.SetActive(true);

        // The tutorial object is active for 0.3 s before loading finishes.
        yield return new WaitForSeconds(0.3f);
        LoadingFinished();
    }

    void LoadingFinished()
    {
        loadingLanguageText.ChangeTextFile();


        destFill = 1;
        multi = lerpSpeed / (1.0f / destFill);      

        StartCoroutine(LoadMenu());
    }

    void Update()
    {
        // With lerpSpeed 5, the first step gives multi 1 toward 0.2 and the last gives multi 5
        // toward 1, so later steps move faster.
        barraFill.fillAmount = Mathf.Lerp(barraFill.fillAmount, destFill, Time.deltaTime * multi);
    }

    IEnumerator LoadMenu()
    {
        // The bar is forced full before the one-second pause, whatever the lerp had reached.
        barraFill.fillAmount = 1f;
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene("Menu");
    } 
}
