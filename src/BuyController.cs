/*
 * Runs a purchase of credits or a subscription through either the in-app store route or the
 * phone-and-PIN route, switching between its step panels and a waiting panel and ending with a
 * pop-up that reports the outcome. StartBuyCreditsFlow or StartSuscribeFlow hides the calling
 * object, stores the route and the subscription flag in purchaseData, and opens the first step.
 * CompletePurchase then starts a PurchaseManager coroutine. It picks the coroutine by route, by
 * flag and by whether a PIN is stored, and hands it this class's handlers for success and for each
 * error. purchaseData and purchaseFormData are shared with the child panels, which fill them in
 * before CompletePurchase runs. GoToCaller and the pop-up actions close the flow, and
 * ResetPurchase clears the shared state for the next run.
 */
using UnityEngine;

public class BuyController : MonoBehaviour
{
    /// <summary>
    /// Phone payment data handed to PurchaseManager. It is created once in Awake, and the child
    /// panels write packCode and pin into it.
    /// </summary>
    public PhonePaymentData purchaseFormData;
    /// <summary>
    /// Holds the route, the subscription flag and the selected pack details. ResetPurchase replaces
    /// it with a new instance, so the child panels reach it through this controller on each call
    /// rather than keeping the object.
    /// </summary>
    public PurchaseData purchaseData;
    public PhoneDataFormController phoneDataForm;
    public ChooseCoinPackMenuController chooseCoinPackMenu;
    public CompletePurchaseFormController PinDataForm;
    public BuyBarController buyBarController;
    public PopUpController popUp;
    public RectTransform waitingPanel;
    public GameObject parentForAnim;
    public GameObject starsPrefab;

    private int packPromoChoosen;
    private int coinsAmount;
    private float price;
    /// <summary>
    /// The object hidden when a flow starts and shown again by GoToCaller after a credits purchase.
    /// A Start method must set it before GoToCaller runs.
    /// </summary>
    private GameObject whoCalled;

    public void StartBuyCreditsFlow(PurchaseType purchaseType, GameObject caller)
    {
        whoCalled = caller;
        whoCalled.SetActive(false);
        purchaseData.suscription = false;
        purchaseData.purchaseType = purchaseType;

        // Store credit purchases open the pack menu first so a pack can be chosen; phone purchases
        // start with the phone number form.
        switch (purchaseType)
        {
            //------------------------------------------
            case PurchaseType.ISTORE:
                ShowPackMenu();
                break;

            //------------------------------------------
            case PurchaseType.PHONE:
                ShowPhoneDataForm();
                break;
            
            //------------------------------------------
            case PurchaseType.CODE:
                Debug.Log("Yet Not Defined");
                break;

            default:
                break;
        }
    }
    
    public void StartSuscribeFlow(PurchaseType purchaseType, GameObject caller)
    {
        whoCalled = caller;
        whoCalled.SetActive(false);
        purchaseData.suscription = true;
        purchaseData.purchaseType = purchaseType;
        
        // A store subscription has no pack to choose, so it goes straight to CompletePurchase.
        // Phone subscriptions still need the phone number first.
        switch (purchaseType)
        {
            //-----------------------------------
            case PurchaseType.ISTORE:
                CompletePurchase();
                break;

            //-----------------------------------
            case PurchaseType.PHONE:
                ShowPhoneDataForm();
                break;

            //-----------------------------------
            case PurchaseType.CODE:
                Debug.Log("Yet Not Defined");
                break;

            default:
                break;
        }
    }
    
    /// <summary>
    /// Clearing pin matters because CompletePurchase treats a null pin as "PIN not sent yet"; a
    /// leftover pin would skip the SMS step in the next flow. In the new instance purchaseType
    /// falls back to its first value, ISTORE, and suscription to false.
    /// </summary>
    public void ResetPurchase()
    {
        purchaseData = new PurchaseData();
        purchaseFormData.pin = null;
    }
    
    /// <summary>
    /// Pop-up action used when the phone is already subscribed. It resets the purchase, opens the
    /// premium shop and hides the whole flow.
    /// </summary>
    public void GoToSuscriptionMenu()
    {
        ResetPurchase();
        buyBarController.OpenPremiumShop();
        gameObject.SetActive(false);
    }
    
    public void ShowPackMenu()
    {
        // Store purchases set country and company to fixed values, which
        // CoinPackSelectorController passes to PurchaseManager.GetPacksCoinPacks when it builds
        // the pack list. Phone purchases keep the values already stored. The values are set before
        // the menu is activated, so anything reading them on enable sees them.
        switch (purchaseData.purchaseType)
        {
            //----------------------------------
            case PurchaseType.ISTORE:
                purchaseData.country = "Argentina";
                purchaseData.company = "Google";
                break;

            //----------------------------------
            case PurchaseType.PHONE:
                break;

            //----------------------------------
            default:
                Debug.Log("Algo Salio Mal");
                break;
        }
        
        chooseCoinPackMenu.gameObject.SetActive(true);
        phoneDataForm.gameObject.SetActive(false);
        PinDataForm.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// The final step, called by the store subscription flow, by the pack menu's SelectPack and by
    /// the PIN form's SendPin. Each branch shows the waiting panel after starting its coroutine,
    /// and each handler passed in, including ShowPinDataForm, hides it again.
    /// </summary>
    public void CompletePurchase()
    {
        switch (purchaseData.purchaseType)
        {
            //----------------------------------
            case PurchaseType.ISTORE:
                if (purchaseData.suscription)
                {
                    StartCoroutine(PurchaseManager.PurchaseSuscriptionPackByIStore(PurchaseCompleted, IAPPurchaseErrors));
                    waitingPanel.gameObject.SetActive(true);
                }
                else
                {
                    StartCoroutine(PurchaseManager.PurchaseCoinPackByIStore(purchaseFormData.packCode, PurchaseCompleted, IAPPurchaseErrors));
                    waitingPanel.gameObject.SetActive(true);
                }
                break;

            //----------------------------------
            case PurchaseType.PHONE:
                // A null pin means no PIN has been sent yet. A phone purchase therefore runs
                // CompletePurchase twice. The first call, with pin null, requests an SMS and opens
                // the PIN form on success. After SetPin stores the typed PIN, the second call
                // confirms it.
                if (purchaseFormData.pin == null)
                {
                    StartCoroutine(PurchaseManager.SendPinToPhone(purchaseFormData, ShowPinDataForm, PurchaseErrorTimeOut, PinNotSentToPhone, PurchaseErrorUnknown));
                    waitingPanel.gameObject.SetActive(true);
                }
                else
                {
                    // Only the subscription confirmation takes the already-subscribed handler.
                    if (purchaseData.suscription)
                    {
                        StartCoroutine(PurchaseManager.ConfirmSentPinForSuscription(purchaseFormData, PurchaseCompleted, PurchaseErrorTimeOut, PinNotSetToSentToConfirm, PhoneAllreadySuscribed, PurchaseErrorUnknown));
                        waitingPanel.gameObject.SetActive(true);
                    }
                    else
                    {
                        StartCoroutine(PurchaseManager.ConfirmSentPinForPackPurchase(purchaseFormData, PurchaseCompleted, PurchaseErrorTimeOut, PinNotSetToSentToConfirm, PurchaseErrorUnknown));
                        waitingPanel.gameObject.SetActive(true);
                    }
                }
                break;

            //----------------------------------
            default:
                Debug.Log("Algo Salio Mal");
                break;
        }
    }

    /// <summary>
    /// Success handler for every route. It hides the waiting panel, shows the pop-up and updates
    /// the buy bar: the premium flag for subscriptions, the credits for packs.
    /// </summary>
    public void PurchaseCompleted()
    {
        waitingPanel.gameObject.SetActive(false);
        popUp.gameObject.SetActive(true);
        Debug.Log("Compra exitosa");   

        if (purchaseData.suscription)
        {
            // Portuguese text is used when the language id matches PORTUGUESE; any other language
            // gets the Spanish text.
            if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE) //PT-BR
            {
                popUp.SetSignMessage("Suscripção correta!");
            }
            else //ESP
            {
                popUp.SetSignMessage("¡Suscripción Exitosa!");
            }
            Debug.Log("Suscripcion exitosa");
            popUp.SetButtonText("Continuar");
            buyBarController.UpdatePremium(true);
            // Both branches send the button to GoToCaller, which chooses between the premium shop
            // and the caller using the same flag.
            popUp.SetOnClickDelegate(GoToCaller);
        }
        else
        {
            if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE) //PT-BR
            {
                popUp.SetSignMessage("¡Compra de Créditos\nBem sucedido!");
            }
            else //ESP
            {
                popUp.SetSignMessage("¡Compra de Créditos\nExitosa!");
            }            
            popUp.SetButtonText("Continuar");
            // coinsAmount is the float that ChooseCoinPackMenuController.UpdatePrice parsed from
            // the pack's credit string.
            buyBarController.UpdateCredits(purchaseData.coinsAmount);
            popUp.SetOnClickDelegate(GoToCaller);
        }
        // The celebration enables the Animator on parentForAnim and adds a stars instance under
        // it, placed at the anchored origin. It is moved to the first sibling so that, in UI
        // order, it draws behind the other children.
        parentForAnim.GetComponent<Animator>().enabled = true;
        GameObject stars = Instantiate(starsPrefab, parentForAnim.transform);
        stars.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        stars.transform.SetAsFirstSibling();
    }
    
    /// <summary>
    /// Turns a store error string into a localized message. Apart from a cancellation, the Ok
    /// button opens the premium shop when suscription is true and the credits shop otherwise. Any
    /// string not matched falls through to the generic purchase error at the end. The pop-up is
    /// activated only after its text and action have been set.
    /// </summary>
    public void IAPPurchaseErrors(string errorType,bool suscription)
    {
        waitingPanel.gameObject.SetActive(false);
        Debug.Log("Compra IAP falló " + errorType);

        if(errorType == "PurchasingUnavailable")
        {
            if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE) //PT-BR
            {
                popUp.SetSignMessage("Opa, algo falhou! Incapaz de Compra");
            }
            else //ESP
            {
                popUp.SetSignMessage("¡Ups, Algo ha fallado!\nNo se puede realizar compra");
            }            
            popUp.SetButtonText("Ok");
            if (suscription)
            {
                popUp.SetOnClickDelegate(ShowPremiumShop);
            }
            else
            {
                popUp.SetOnClickDelegate(ShowCoinShop);
            }
        }
        else if (errorType == "ExistingPurchasePending") //GooglePlay
        {
            if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE) //PT-BR
            {
                popUp.SetSignMessage("Opa, algo falhou! Há um processo de compra");
            }
            else //ESP
            {
                popUp.SetSignMessage("¡Ups, Algo ha fallado!\nHay una compra en proceso");
            }            
            popUp.SetButtonText("Ok");
            if (suscription)
            {
                popUp.SetOnClickDelegate(ShowPremiumShop);
            }
            else
            {
                popUp.SetOnClickDelegate(ShowCoinShop);
            }
        }
        else if (errorType == "ProductUnavailable") //IStore
        {
            if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE) //PT-BR
            {
                popUp.SetSignMessage("Opa, algo falhou! O produto não existe");
            }
            else //ESP
            {
                popUp.SetSignMessage("¡Ups, Algo ha fallado!\nEl producto no existe");
            }            
            popUp.SetButtonText("Ok");
            if (suscription)
            {
                popUp.SetOnClickDelegate(ShowPremiumShop);
            }
            else
            {
                popUp.SetOnClickDelegate(ShowCoinShop);
            }
        }
        else if (errorType == "SignatureInvalid") //GooglePlay
        {
            if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE) //PT-BR
            {
                popUp.SetSignMessage("¡Opa, algo falhou! Houve um erro de segurança");
            }
            else //ESP
            {
                popUp.SetSignMessage("¡Ups, Algo ha fallado!\nHubo un error de seguridad");
            }            
            popUp.SetButtonText("Ok");
            if (suscription)
            {
                popUp.SetOnClickDelegate(ShowPremiumShop);
            }
            else
            {
                popUp.SetOnClickDelegate(ShowCoinShop);
            }
        }
        else if (errorType == "UserCancelled")
        {
            if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE) //PT-BR
            {
                popUp.SetSignMessage("Opa, você cancelou a compra");
            }
            else //ESP
            {
                popUp.SetSignMessage("Ups, has cancelado la compra");
            }            
            popUp.SetButtonText("Ok");
            // A cancellation returns to the credits shop whatever the suscription argument is.
            popUp.SetOnClickDelegate(buyBarController.OpenCreditsShop);
        }
        else if (errorType == "PaymentDeclined")
        {
            if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE) //PT-BR
            {
                popUp.SetSignMessage("Ups! O pagamento foi rejeitado");
            }
            else //ESP
            {
                popUp.SetSignMessage("Ups\nEl pago fue rechazado");
            }            
            popUp.SetButtonText("Ok");
            if (suscription)
            {
                popUp.SetOnClickDelegate(ShowPremiumShop);
            }
            else
            {
                popUp.SetOnClickDelegate(ShowCoinShop);
            }
        }
        else
        {
            if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE) //PT-BR
            {
                popUp.SetSignMessage("¡Opa, algo falhou! Houve um erro na compra");
            }
            else //ESP
            {
                popUp.SetSignMessage("¡Ups, Algo ha fallado!\nHubo un error en la compra");
            }            
            popUp.SetButtonText("Ok");
            if (suscription)
            {
                popUp.SetOnClickDelegate(ShowPremiumShop);
            }
            else
            {
                popUp.SetOnClickDelegate(ShowCoinShop);
            }
        }
        popUp.gameObject.SetActive(true);
    }

    /// <summary>
    /// Passed to all three phone coroutines. Ok goes through GoToCaller, which also resets the
    /// purchase, so the user starts over.
    /// </summary>
    public void PurchaseErrorTimeOut()
    {
        waitingPanel.gameObject.SetActive(false);
        if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE) //PT-BR
        {
            popUp.SetSignMessage("conexão I é muito lento, por favor tente novamente mais tarde");
        }
        else //ESP
        {
            popUp.SetSignMessage("La conexión es muy lenta, intentalo más tarde");
        }            
        popUp.SetButtonText("Ok");
        popUp.SetOnClickDelegate(GoToCaller);
        popUp.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fallback for phone errors with no specific handler; it ends the flow the same way as a
    /// timeout.
    /// </summary>
    public void PurchaseErrorUnknown()
    {
        waitingPanel.gameObject.SetActive(false);
        if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE) //PT-BR
        {
            popUp.SetSignMessage("Opa, algo deu errado!");
        }
        else //ESP
        {
            popUp.SetSignMessage("¡Ups, Algo ha fallado!");
        }            
        popUp.SetButtonText("Ok");
        popUp.SetOnClickDelegate(GoToCaller);
        popUp.gameObject.SetActive(true);
    }

    /// <summary>
    /// Passed only to the send-PIN coroutine. Ok reopens the phone form so the data can be
    /// corrected, and since pin is still null the next CompletePurchase sends a PIN again.
    /// </summary>
    public void PinNotSentToPhone()
    {
        waitingPanel.gameObject.SetActive(false);
        if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE) //PT-BR
        {
            popUp.SetSignMessage("Opa, algo falhou!Verifique os dados enviados");
        }
        else //ESP
        {
            popUp.SetSignMessage("¡Ups, Algo ha fallado!\nVerifica los datos enviados");
        }            
        popUp.SetButtonText("Ok");
        popUp.SetOnClickDelegate(ShowPhoneDataForm);
        popUp.gameObject.SetActive(true);
    }

    /// <summary>
    /// Passed to both confirm coroutines. Apart from hiding the waiting panel, no panel changes, so
    /// the PIN form stays open and another SendPin confirms again with the stored pin.
    /// </summary>
    public void PinNotSetToSentToConfirm()
    {
        waitingPanel.gameObject.SetActive(false);
        if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE) //PT-BR
        {
            popUp.SetSignMessage("¡Ups, não poderia enviar o pino!\nPor favor tente novamente");
        }
        else //ESP
        {
            popUp.SetSignMessage("¡Ups, no pudimos mandar el pin!\nIntentalo Nuevamente");
        }            
        popUp.SetButtonText("Ok");
        popUp.gameObject.SetActive(true);
    }

    /// <summary>
    /// Passed only to the subscription confirmation. Ok leads to GoToSuscriptionMenu.
    /// </summary>
    public void PhoneAllreadySuscribed()
    {
        waitingPanel.gameObject.SetActive(false);
        if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE) //PT-BR
        {
            popUp.SetSignMessage("Telefone já inscrito.\nTente outro telefone ou de outra forma");
        }
        else //ESP
        {
            popUp.SetSignMessage("Teléfono ya suscrito.\nIntenta con otro teléfono o de otra forma");
        }            
        popUp.SetButtonText("Ok");
        popUp.SetOnClickDelegate(GoToSuscriptionMenu);
        popUp.gameObject.SetActive(true);
    }

    /// <summary>
    /// The flag is read before ResetPurchase, because the reset would set it back to false.
    /// Subscriptions end in the premium shop, and credits purchases show the caller hidden at the
    /// start.
    /// </summary>
    public void GoToCaller()
    {
        if (purchaseData.suscription)
        {
            buyBarController.OpenPremiumShop();
        }
        else
        {
            whoCalled.SetActive(true);
        }
        ResetPurchase();
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Shows only the phone step and hides the waiting panel. It is also the pop-up action after a
    /// failed PIN send.
    /// </summary>
    public void ShowPhoneDataForm()
    {
        phoneDataForm.gameObject.SetActive(true);
        chooseCoinPackMenu.gameObject.SetActive(false);
        PinDataForm.gameObject.SetActive(false);
        waitingPanel.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Success handler of the send-PIN coroutine. It replaces the waiting panel with the PIN form,
    /// whose OnEnable draws the pack summary.
    /// </summary>
    public void ShowPinDataForm()
    {
        waitingPanel.gameObject.SetActive(false);
        PinDataForm.gameObject.SetActive(true);
        chooseCoinPackMenu.gameObject.SetActive(false);
        phoneDataForm.gameObject.SetActive(false);
    }

    public void ShowPremiumShop()
    {
        buyBarController.OpenPremiumShop();
    }

    public void ShowCoinShop()
    {
        buyBarController.OpenCreditsShop();
    }
    
    /// <summary>
    /// purchaseFormData is created only here. ResetPurchase afterwards clears only its pin, so the
    /// other fields remain between flows.
    /// </summary>
    private void Awake()
    {
        purchaseFormData = new PhonePaymentData();
        ResetPurchase();
    }

    /// <summary>
    /// Hides every step panel so the next flow shows only the panel its Start method opens.
    /// </summary>
    private void OnDisable()
    {
        phoneDataForm.gameObject.SetActive(false);
        chooseCoinPackMenu.gameObject.SetActive(false);
        PinDataForm.gameObject.SetActive(false);
    }

    public enum PurchaseType
    {
        ISTORE,
        PHONE,
        CODE,
    }

    /// <summary>
    /// Filled across the flow. The Start methods set the route and the flag, ShowPackMenu sets
    /// country and company, and ChooseCoinPackMenuController.UpdatePrice sets the pack fields.
    /// CompletePurchaseFormController reads them for its summary.
    /// </summary>
    public class PurchaseData
    {
        public PurchaseType purchaseType;
        public string country;
        public string company;
        public bool suscription;
        public int  coinIconIndex;
        public float coinsAmount;
        public string packname;
        public float coinsPrice;
        public string currencySign;

        public PurchaseData()
        {
        }
    }
}
