/*
 * Holds one carousel item's pack code, credit text, price text and name, and shows one of its coin
 * images. ShowIconCoinsAmount(n) activates image n-1, hides the rest and remembers the shown index
 * for the alpha and scale calls. For example, n = 3 shows index 2, and n = 0 hides every image.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinIconData : MonoBehaviour,IImageController
{
    public Image[] coinsImagesArray;
    private int imageShownIndex;
    private string packCode;
    private string coinsAmount;
    private string coinsAmountPrice;
    private string packName;
    
    public void SetCoinIconData(string code, string coins, string price, string name)
    {
        packCode = code;
        coinsAmount = coins;
        coinsAmountPrice = price;
        packName = name;
    }
    
    public void ShowIconCoinsAmount(int coinsAmountToShowInIcon)
    {
        for (int i = 0; i < coinsImagesArray.Length; i++)
        {
            if (coinsAmountToShowInIcon != 0 && i == coinsAmountToShowInIcon - 1)
            {
                coinsImagesArray[i].gameObject.SetActive(true);
                // Kept for ChangeAlphaFromImage and ChangeSizeFromImage. It starts at 0 and is
                // left unchanged when n is 0, so those calls then act on a hidden image.
                imageShownIndex = i;
            }
            else
            {
                coinsImagesArray[i].gameObject.SetActive(false);
            }
        }
    }

    public string GetPackCode()
    {
        return packCode;
    }

    public string GetCoinsAmount()
    {
        return coinsAmount;
    }

    public string GetCoinsPrice()
    {
        return coinsAmountPrice;
    }

    public string GetCoinsName()
    {
        return packName;
    }

    public void ChangeAlphaFromImage(float value)
    {
        coinsImagesArray[imageShownIndex].color = new Color(1, 1, 1, value);
    }

    public void ChangeSizeFromImage(float porcentage)
    {
        // Scales the shown image uniformly; for example, 0.5 gives half size on every axis.
        coinsImagesArray[imageShownIndex].transform.localScale = Vector3.one * porcentage;
    }

    private void Awake()
    {
    }
}
