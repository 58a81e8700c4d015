/*
 * PIN step of the phone route. On enable it draws the pack summary from BuyController's purchase
 * data. SetPin stores the typed PIN in the shared form data, and SendPin asks BuyController to
 * finish the purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompletePurchaseFormController : MonoBehaviour
{
    public CoinsPackBrief coinsPack;
    public Text           informativeText;
    public Text           actionText;
    public InputField     pinInputField;
    public SignController button;
    
    private BuyController buyController;

    /// <summary>
    /// Subscriptions always show coin image 2; credit purchases show the icon index saved when the
    /// pack was chosen.
    /// </summary>
    public void SetCoinPackPanel()
    {
        if (buyController.purchaseData.suscription)
        {
            coinsPack.UpdatePrice(2,
                buyController.purchaseData.coinsAmount,
                buyController.purchaseData.coinsPrice,
                buyController.purchaseData.currencySign,
                buyController.purchaseData.packname);
        }
        else
        {
            coinsPack.UpdatePrice(buyController.purchaseData.coinIconIndex, 
                buyController.purchaseData.coinsAmount, 
                buyController.purchaseData.coinsPrice,
                buyController.purchaseData.currencySign,
                buyController.purchaseData.packname);
        }
    }
    
    /// <summary>
    /// Must run before SendPin. Otherwise pin stays null and CompletePurchase sends a new PIN
    /// instead of confirming this one.
    /// </summary>
    public void SetPin()
    {
        buyController.purchaseFormData.pin = pinInputField.text;
    }

    public void SendPin()
    {
        buyController.CompletePurchase();
    }

    private void Awake()
    {
        informativeText.text = "Te hemos enviado un SMS con tu pin";
        actionText.text = "Ingresa tu PIN";
        button.SetText("Confirmar");
        // Awake runs before OnEnable on the same object, so buyController is set before
        // SetCoinPackPanel reads it.
        buyController = gameObject.GetComponentInParent<BuyController>();
    }

    private void OnEnable()
    {
        SetCoinPackPanel();
    }
}
