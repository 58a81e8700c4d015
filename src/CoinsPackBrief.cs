/*
 * Shows a summary of the chosen pack: the coin image at the given index and a coloured text with
 * the credits, or the pack name when the amount is 0, and the price.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class CoinsPackBrief : MonoBehaviour
{
    [SerializeField]
    private Image[]                 coins;  //En el orden Bronze, Silver, Gold

    [SerializeField]
    private SignController          priceSign;

    private CultureInfo	            separator = new CultureInfo("en-US", false);

    /// <summary>
    /// The price is printed with two decimals using the en-US culture. For example, 4.5 with
    /// currency "X" prints "X$ 4.50". An index outside the array hides every image.
    /// </summary>
    public void UpdatePrice(int coinIcon, float coinAmount, float price, string currencyType, string packName)
    {
        var coinAmountText = (coinAmount != 0)? coinAmount + " Creditos" : packName;
        for (int i = 0; i < coins.Length; i++)
        {
            if (i == coinIcon)
                coins[i].gameObject.SetActive(true);
            else
                coins[i].gameObject.SetActive(false);
        }
        
        priceSign.SetText("<color=#e4036e>" + coinAmountText + "</color>" + "\n<color=#ff80cf>"
                    + currencyType + "$ " + price.ToString("F", separator) + " </color>");
    }
}
