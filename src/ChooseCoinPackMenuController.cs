/*
 * Shows the pack currently centred in the selector and copies its details into the BuyController's
 * shared purchase state; SelectPack then starts the purchase. CoinPackSelectorController calls
 * UpdatePrice each time the nearest item changes. The BuyController is found among the parents in
 * Awake, which runs before any other use.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class ChooseCoinPackMenuController : MonoBehaviour
{
    public SignController stickerPriceSign;
    public SignController totalPriceSign;
    public SignController buttonBuy;

    private BuyController buyController;
    private CultureInfo separator = new CultureInfo("en-US", false);
    private int stickerPackPrice = 15;

    public void UpdatePrice(CoinIconData coinPackData, int coinIconIndex,string currencyType)
    {
        totalPriceSign.SetText("<color=#e4036e> " + coinPackData.GetCoinsAmount() + " Créditos</color>" + "\n<color=#ff80cf> " + coinPackData.GetCoinsPrice()+ " </color>");

        buyController.purchaseData.coinIconIndex = coinIconIndex;
        // The pack code goes into the phone form data, where CompletePurchase reads it for a store
        // credit purchase.
        buyController.purchaseFormData.packCode = coinPackData.GetPackCode().ToString();
        buyController.purchaseData.coinsAmount = float.Parse(coinPackData.GetCoinsAmount());
        buyController.purchaseData.packname = coinPackData.name;
        var price = coinPackData.GetCoinsPrice();
        // The price string may carry a U$S prefix, which is removed before parsing. For example,
        // "U$S1.99" becomes "1.99".
        if (price.Contains("U$S"))
            price = price.Replace("U$S", String.Empty);
        buyController.purchaseData.coinsPrice = float.Parse(price);
        buyController.purchaseData.currencySign = currencyType;
    }

    public void SelectPack()
    {
        buyController.CompletePurchase();
    }

    private void Awake()
    {
        separator.NumberFormat.NumberDecimalSeparator = ",";
        stickerPriceSign.SetText("1 Paquete = " + stickerPackPrice + " Creditos");
        buttonBuy.SetText("seleccionar");
        buyController = gameObject.GetComponentInParent<BuyController>();
    }
}
