/*
 * Persists across scene loads. Each frame it stores "TutorialHome" as "true" in PlayerPrefs if it
 * is not already. The first time the "Menu" scene is active, it schedules SetPremium, which finds
 * "Canvas" and opens either subscription validation or the premium shop, depending on premium.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PremiumMngForRegister : MonoBehaviour
{
    public bool premium;
    bool stop;

    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        string tuto = PlayerPrefs.GetString("TutorialHome");
        if (tuto != "true")
        {
            PlayerPrefs.SetString("TutorialHome", "true");
            PlayerPrefs.Save();

        }
        if ((SceneManager.GetActiveScene().name == "Menu")&&(!stop))
        {
            // The flag makes sure this runs only once; the call happens two seconds later.
            stop = true;
            Invoke("SetPremium", 2);
        }
    }

    void SetPremium()
    {
        if (premium)
        {

            GameObject canvas = GameObject.Find("Canvas");
            canvas.GetComponentInChildren<BuyBarController>().OpenSuscriptionValidation();
        }
        else
        {
            GameObject canvas = GameObject.Find("Canvas");
            canvas.GetComponentInChildren<BuyBarController>().OpenPremiumShop();
        }
    }
}
