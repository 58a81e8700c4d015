/*
 * Sets the menu texts in Portuguese or Spanish depending on LanguageManager. Each buy button
 * activates the shared BuyController and starts its credits flow with one purchase type, passing
 * this menu's GameObject along.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseCoinsMenuController : MonoBehaviour {

    public Text mainText;

    public SignController iStorePurchaseButton;
    public SignController phonePurchaseButton;

    public BuyController buyController;


    // Use this for initialization
    void Awake () {
            // The language is checked only once, in Awake, so switching language later does not
            // change these texts.
            if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
            {
                mainText.text = "Adquirir, resgatar pacote\n e completar o álbum agora";

                iStorePurchaseButton.SetText("<color=#4f0f3a>'Eu quero mais créditos agora !!</color>\n<color=#e3017d>Clique aqui</color>");
                phonePurchaseButton.SetText("Acesso mais créditos usando seu celular on-line");
            }
            else
            {
                mainText.text = "Compra, canjea por paquetes\n y completa el album ahora";

                iStorePurchaseButton.SetText("<color=#4f0f3a>¡¡Quiero mas creditos ahora!!</color>\n<color=#e3017d>Haz click aquí</color>");
                phonePurchaseButton.SetText("Accede a más créditos usando tu línea móvil");
            }
    }

    /// <summary>
    /// The controller is activated before StartBuyCreditsFlow runs, so the flow starts on an active
    /// object.
    /// </summary>
    public void BuyCreditsByIStore()
    {
        buyController.gameObject.SetActive(true);
        buyController.StartBuyCreditsFlow(BuyController.PurchaseType.ISTORE, this.gameObject);
    }

    public void BuyCreditsByPhone()
    {
        buyController.gameObject.SetActive(true);
        buyController.StartBuyCreditsFlow(BuyController.PurchaseType.PHONE, this.gameObject);
    }

    public void BuyCreditsByCode()
    {
        buyController.gameObject.SetActive(true);
        buyController.StartBuyCreditsFlow(BuyController.PurchaseType.CODE, this.gameObject);
    }

} //End of PurchaseCoinsMenuController
