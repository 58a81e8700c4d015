/*
 * A Unity component for a slide-out purchase bar. It tracks a three-step state, plays an Animator
 * clip for each transition and chooses which shop sub-screen is active. Awake loads sticker packs,
 * credits and the premium flag from User.userData into fields and labels, and the Update methods
 * write changes back into that dictionary. A touch drag calls BeginDrag and then Drop, which feed
 * BarButton. The Open*Shop methods pick a panel, record it in lastOpenedMenu and call Shop only
 * when the shop is not already open, while a repeating invoke refreshes the credit countdown every
 * second.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BuyBarController : MonoBehaviour {
	private Animator myAnimator;

	private Vector2 beginPosition;

	/// <summary>
	/// The value is 0 after HideBar, 1 after ShowBar or CloseShop and 2 after OpenShop. Awake
	/// overwrites any value set in the inspector, choosing it by scene.
	/// </summary>
	public int state = 0;

	public Text userStickerPacksText;

	public Text userCreditsText;

	public Text timeLeftToGetMoreCreditsText;

	public Button bePremiumButton;

	public Button imPremiumButton;

	public OpenStickerPackController openStickerPackWindow;

	public PopUpController popUpPanel;

	public GameObject stickerPackMenuScreen;

	public GameObject iAmPremiumPackMenuScreen;

	public GameObject purchaseSuscriptionMenuController;

	public GameObject purchaseCoinsMenuController;

	public GameObject suscriptionValidationForm;

	public GameObject buyController;


    /// <summary>
    /// Awake assigns this, so the last component to wake wins and the property returns null before
    /// any Awake has run.
    /// </summary>
    private static BuyBarController instance;

    public static BuyBarController Instance {
        get { return instance; }
    }

    private int userStickerPacks;

    private float userCredits;

    private TimeSpan timeLeftToGetMoreCredits;

    private bool userPremium;

    private double myTime;



    private enum Menues
    {
        BUY_PACKS_MENU,
        BUY_CREDITS_MENU,
        PREMIUM_MENU
    };
    /// <summary>
    /// Defaults to BUY_PACKS_MENU, the first enum value, so until an Open method runs, advancing
    /// from state 1 opens the packs shop.
    /// </summary>
    private Menues lastOpenedMenu;

	void Awake() {

        instance = this;

        myAnimator = GetComponent<Animator>();

        // Missing keys or non-numeric values throw here and stop the rest of Awake. Credits are
        // parsed as an integer but then held as a float.
        instance.userStickerPacks = int.Parse(User.userData["paquetes"]);
        instance.userCredits = int.Parse(User.userData["credits"]);
        userPremium = bool.Parse(User.userData["premium"]);

        SetButtonPremium();

        instance.userStickerPacksText.text = instance.userStickerPacks.ToString();
        instance.userCreditsText.text = userCredits.ToString();


        // In the Menu scene the state is set to 0 and then advanced, so ShowBar plays and the bar
        // starts visible at state 1. In other scenes it is set to 1 and then stepped back, so
        // HideBar plays and the bar starts at state 0.
        if (SceneManager.GetActiveScene().name == "Menu")
        {
            state = 0;
            BarButton(false);
        }
        else
        {
            state = 1;
            BarButton(true);
        }
       
        // The method is named by string and runs at once, then every second. Renaming
        // UpdateTimeLeftForCredits would stop the refresh without a compile error.
        InvokeRepeating("UpdateTimeLeftForCredits", 0, 1);

	}

	

	public void BeginDrag() {

        beginPosition = Input.GetTouch(0).position;

	}

	public void Drop() {

		Vector2 endPosition = Input.GetTouch(0).position;

		// Touch y grows upward, so a positive difference is a downward swipe and advances the bar.
		// For example, a begin y of 800 and an end y of 300 give 500, which calls
		// BarButton(false). A zero difference counts as upward.
		if (beginPosition.y-endPosition.y>0) {

			BarButton(false);

		} else {

			BarButton(true);

		}

	}

	/// <summary>
	/// With up false the state steps forward (0→1→2); with up true it steps back (2→1→0). Down at
	/// state 2 and up at state 0 do nothing, and in the Menu scene the bar never drops below 1.
	/// </summary>
	public void BarButton(bool up) {

		if (!up) {

			if (state==0) {

				myAnimator.Play("ShowBar");

				state = 1;

			} else if (state==1) {


                // Each Open method, seeing state 1, calls Shop itself, which plays OpenShop and
                // sets state 2 before the two lines below repeat both.
                switch (lastOpenedMenu)
                {
                    case Menues.BUY_PACKS_MENU:
                        OpenPackagesShop();
                        break;
                    case Menues.BUY_CREDITS_MENU:
                        OpenCreditsShop();
                        break;
                    case Menues.PREMIUM_MENU:
                    default:
                        OpenPremiumShop();
                        break;
                }
				myAnimator.Play("OpenShop");

				state = 2;

			}

		} else {

			if (state==2) {

				myAnimator.Play("CloseShop");

				state = 1;

			} else if (state==1) {

				if (SceneManager.GetActiveScene().name!="Menu") {

					myAnimator.Play("HideBar");

					state = 0;

				}

			}

		}

	}

	/// <summary>
	/// Toggles the shop. States 0 and 1 open it, and state 2 closes it and deactivates every panel
	/// except suscriptionValidationForm.
	/// </summary>
	public void Shop() {

		if (state==0) {

			myAnimator.Play("OpenShop");

			state = 2;

		} else if (state == 1) {

			myAnimator.Play("OpenShop");

			state = 2;

		} else if (state == 2) {

			myAnimator.Play("CloseShop");

			state = 1;

            stickerPackMenuScreen.SetActive(false);
            iAmPremiumPackMenuScreen.SetActive(false);
            purchaseSuscriptionMenuController.SetActive(false);
            purchaseCoinsMenuController.SetActive(false);
            buyController.SetActive(false);
        }

	}

	/// <summary>
	/// Deactivates all six panels whatever the state, including the validation form that Shop
	/// leaves alone. Only at state 2 does it animate and step back to 1.
	/// </summary>
	public void CloseShopHeader() {

		if (state == 2) {

			myAnimator.Play ("CloseShop");

			state = 1;

		}

        stickerPackMenuScreen.SetActive(false);
        iAmPremiumPackMenuScreen.SetActive(false);
        purchaseSuscriptionMenuController.SetActive(false);
        suscriptionValidationForm.SetActive(false);
        purchaseCoinsMenuController.SetActive(false);
        buyController.SetActive(false);
    }

	public void OpenPackagesShop() {

		stickerPackMenuScreen.SetActive(true);
		iAmPremiumPackMenuScreen.SetActive(false);
		purchaseSuscriptionMenuController.SetActive(false);
		suscriptionValidationForm.SetActive(false);
		purchaseCoinsMenuController.SetActive(false);
        buyController.SetActive(false);

        lastOpenedMenu = Menues.BUY_PACKS_MENU;

        // If the shop is already open, only the panel changes; otherwise Shop animates it open
        // from state 0 or 1.
        if (state == 2) { 
        
            return; 

        }

        Shop();

	}

	public void OpenPremiumShop() {

		if (userPremium) {
            
            iAmPremiumPackMenuScreen.SetActive(true);
			stickerPackMenuScreen.SetActive(false);
			purchaseSuscriptionMenuController.SetActive(false);
            suscriptionValidationForm.SetActive(false);
            purchaseCoinsMenuController.SetActive(false);
            buyController.SetActive(false);

        } else {
            
            purchaseSuscriptionMenuController.SetActive(true);
			stickerPackMenuScreen.SetActive(false);
			iAmPremiumPackMenuScreen.SetActive(false);
            suscriptionValidationForm.SetActive(false);
            purchaseCoinsMenuController.SetActive(false);
            buyController.SetActive(false);

        }

        lastOpenedMenu = Menues.PREMIUM_MENU;

        if (state == 2) { 
        
            return; 

        }
        
        Shop();

	}

	/// <summary>
	/// Premium users are sent to the premium screen instead of the form, and both cases record
	/// PREMIUM_MENU as the last menu.
	/// </summary>
	public void OpenSuscriptionValidation() {

        if (userPremium)
        {

            iAmPremiumPackMenuScreen.SetActive(true);
            stickerPackMenuScreen.SetActive(false);
            purchaseSuscriptionMenuController.SetActive(false);
            suscriptionValidationForm.SetActive(false);
            purchaseCoinsMenuController.SetActive(false);
            buyController.SetActive(false);

        }
        else
        {

            suscriptionValidationForm.SetActive(true);
            purchaseSuscriptionMenuController.SetActive(false);
            stickerPackMenuScreen.SetActive(false);
            iAmPremiumPackMenuScreen.SetActive(false);
            purchaseCoinsMenuController.SetActive(false);
            buyController.SetActive(false);

        }

        lastOpenedMenu = Menues.PREMIUM_MENU;

        if (state == 2)
        {

            return;

        }

        Shop();


    }

    public void OpenCreditsShop() {

		purchaseCoinsMenuController.SetActive(true);
		purchaseSuscriptionMenuController.SetActive(false);
		stickerPackMenuScreen.SetActive(false);
		iAmPremiumPackMenuScreen.SetActive(false);
        suscriptionValidationForm.SetActive(false);
        buyController.SetActive(false);

        lastOpenedMenu = Menues.BUY_CREDITS_MENU;

        if (state == 2) { 
        
            return; 

        }

        Shop();

    }

	/// <summary>
	/// Adds a signed amount, with -1 used to spend a pack. No lower bound is applied here, and the
	/// string written back is what Awake parses on the next load.
	/// </summary>
	public void UpdateStickerPacks(int amountOfPacks) {

        instance.userStickerPacks += amountOfPacks;
        
		instance.userStickerPacksText.text = instance.userStickerPacks.ToString();

        User.userData["paquetes"] = instance.userStickerPacks.ToString();

	}

    public int GetUserStickerPacks()
    {

        return instance.userStickerPacks;

    }

	/// <summary>
	/// The float total is shown and stored through ToString, so fractional amounts produce decimal
	/// text.
	/// </summary>
	public void UpdateCredits(float amountOfCredits) {

        instance.userCredits += amountOfCredits;

		instance.userCreditsText.text = instance.userCredits.ToString();

        User.userData["credits"] = instance.userCredits.ToString();

    }

	public void UpdatePremium(bool premiumState) {

        userPremium = premiumState;

		SetButtonPremium();

        // Stores "true" or "false", which bool.Parse in Awake reads back.
        User.userData["premium"] = premiumState.ToString().ToLower();

    }

	void SetButtonPremium() {
        
        if (userPremium)
        {

            imPremiumButton.gameObject.SetActive(true);
            bePremiumButton.gameObject.SetActive(false);

        }
        else
        {

            bePremiumButton.gameObject.SetActive(true);
            imPremiumButton.gameObject.SetActive(false);

        }

    }

	public void OpenStickerPackage() {

        // The pack is deducted before the window opens, and the window is activated first if
        // needed so AbrirPaquete runs on an active object.
        if (instance.userStickerPacks > 0)
        {

            UpdateStickerPacks(-1);

            if (!openStickerPackWindow.gameObject.activeSelf)
            {

                openStickerPackWindow.gameObject.SetActive(true);

            }
                
            openStickerPackWindow.AbrirPaquete();

		}else {

            // The message is Portuguese only for that language ID, and every other language gets
            // the Spanish text.
            if(LanguageManager.languageID==(int)LanguageManager.LanguagesIds.PORTUGUESE){
                
                popUpPanel.SetSignMessage("Você não tem mais pacotes\nresgatar seus créditos para mais.");
			    popUpPanel.SetButtonText("Comprar");
            }
            else{
                
                popUpPanel.SetSignMessage("No tienes mas paquetes\ncanjea tus creditos por mas.");
			    popUpPanel.SetButtonText("Comprar");
            }

            // Both handlers are passed to the popup in this order, and the second routes the user
            // to the packs shop.
            popUpPanel.SetOnClickDelegate(openStickerPackWindow.CloseTheWholeMenu);
            popUpPanel.SetOnClickDelegate(OpenPackagesShop);
            popUpPanel.gameObject.SetActive(true);

		}

	}

	public bool IAmPremium() {

		return userPremium;

	}

	/// <summary>
	/// Only the Hours, Minutes and Seconds components are shown, so days are dropped: 3725 seconds
	/// gives "01:02:05", and 1 day 2 h 3 min 4 s gives "02:03:04".
	/// </summary>
	void UpdateTimeLeftForCredits() {

        timeLeftToGetMoreCredits = User.GetSecondsLeftForCredits();

        string stringTime = string.Format("{0:D2}:{1:D2}:{2:D2}", timeLeftToGetMoreCredits.Hours, timeLeftToGetMoreCredits.Minutes, timeLeftToGetMoreCredits.Seconds);

        timeLeftToGetMoreCreditsText.text = stringTime;

    }

    /// <summary>
    /// Unity calls this after a scene loads, refreshing the label before the next repeating tick.
    /// </summary>
    void OnLevelWasLoaded (int level) {

        UpdateTimeText();

	}

    public void UpdateTimeText()
    {
        
        double secondsLeftForCredits;
        // If parsing fails the value stays 0 and the label shows "00:00:00" until
        // UpdateTimeLeftForCredits overwrites it within a second.
        double.TryParse(User.data.segundosParaCredito, out secondsLeftForCredits);

        timeLeftToGetMoreCredits = TimeSpan.FromSeconds(secondsLeftForCredits);
        string stringTime = string.Format("{0:D2}:{1:D2}:{2:D2}", timeLeftToGetMoreCredits.Hours, timeLeftToGetMoreCredits.Minutes, timeLeftToGetMoreCredits.Seconds);
        timeLeftToGetMoreCreditsText.text = stringTime;

    }

}
