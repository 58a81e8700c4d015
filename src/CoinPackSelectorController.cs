/*
 * Fills three carousel items from the pack list PurchaseManager returns for the purchase's country
 * and company. Each frame it finds the item nearest this object's x position and, when that item
 * changes, passes it to ChooseCoinPackMenuController.UpdatePrice. OnEnable records the position,
 * resets the last-item marker and rebuilds the items. Awake registers CallbackWhenSnap with the
 * HorizontalScrollSnap on the scroll view, and that callback rewrites a neighbouring item when
 * there are two packs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinPackSelectorController : MonoBehaviour
{
    public CoinIconData[] coinItems;
    public ScrollRect scrollRect;
    public BuyController buyCreditsController;
    public ChooseCoinPackMenuController buyCreditsMenuController;

    
    /// <summary>
    /// World x of this object, taken on enable; it is the centre the items are measured from.
    /// </summary>
    private float myXPosition;
    /// <summary>
    /// Set to -1 on enable, so the first Update always reports an item even if it is item 0.
    /// </summary>
    private int lastCloserItem;
    private HorizontalScrollSnap ScrollSnap;
    private List<StorePacksData> orderedPacks;
    private string currencyType;

    /// <summary>
    /// With two packs the three items show pack 0, pack 1, pack 0. If the snapped item holds pack
    /// 0's code, item 1 is set back to pack 1 with icon 3; otherwise item 0 is set back to pack 0
    /// with icon 2. The other counts change nothing here.
    /// </summary>
    public void CallbackWhenSnap(int itemIndex, int direction)
    {
        switch (orderedPacks.Count)
        {
            //---------------
            case 1:
                break;
            
            //---------------
            case 2:
                if (orderedPacks[0].compraInApp == coinItems[itemIndex].GetPackCode())
                {
                    coinItems[1].ShowIconCoinsAmount(3);
                    coinItems[1].SetCoinIconData(orderedPacks[1].compraInApp, orderedPacks[1].credits, orderedPacks[1].price, orderedPacks[1].name);
                }
                else
                {
                    coinItems[0].ShowIconCoinsAmount(2);
                    coinItems[0].SetCoinIconData(orderedPacks[0].compraInApp, orderedPacks[0].credits, orderedPacks[0].price, orderedPacks[0].name);
                }
                break;
            
            //---------------
            case 3:
                break;
        }
        
    }
    
    private void SetPackages()
    {
        // When the call returns false, the items are left as they were and currencyType keeps its
        // previous value.
        if (PurchaseManager.GetPacksCoinPacks(buyCreditsController.purchaseData.country,
            buyCreditsController.purchaseData.company,
            out orderedPacks))
        {
            switch (orderedPacks.Count)
            {
                //---------------
                case 1:
                    coinItems[0].ShowIconCoinsAmount(3);
                    coinItems[0].SetCoinIconData(orderedPacks[0].compraInApp, orderedPacks[0].credits, orderedPacks[0].price, orderedPacks[0].name);
                    coinItems[1].ShowIconCoinsAmount(3);
                    coinItems[1].SetCoinIconData(orderedPacks[0].compraInApp, orderedPacks[0].credits, orderedPacks[0].price, orderedPacks[0].name);
                    coinItems[2].ShowIconCoinsAmount(3);
                    coinItems[2].SetCoinIconData(orderedPacks[0].compraInApp, orderedPacks[0].credits, orderedPacks[0].price, orderedPacks[0].name);
                    break;
                
                //---------------
                case 2:
                    coinItems[0].ShowIconCoinsAmount(2);
                    coinItems[0].SetCoinIconData(orderedPacks[0].compraInApp, orderedPacks[0].credits, orderedPacks[0].price, orderedPacks[0].name);
                    coinItems[1].ShowIconCoinsAmount(3);
                    coinItems[1].SetCoinIconData(orderedPacks[1].compraInApp, orderedPacks[1].credits, orderedPacks[1].price, orderedPacks[1].name);
                    coinItems[2].ShowIconCoinsAmount(2);
                    coinItems[2].SetCoinIconData(orderedPacks[0].compraInApp, orderedPacks[0].credits, orderedPacks[0].price, orderedPacks[0].name);
                    break;
                
                //---------------
                case 3:
                default:
                    coinItems[0].ShowIconCoinsAmount(2);
                    coinItems[0].SetCoinIconData(orderedPacks[1].compraInApp,  orderedPacks[1].credits, orderedPacks[1].price, orderedPacks[1].name);
                    coinItems[1].ShowIconCoinsAmount(3);
                    coinItems[1].SetCoinIconData(orderedPacks[2].compraInApp, orderedPacks[2].credits,orderedPacks[2].price, orderedPacks[2].name);
                    coinItems[2].ShowIconCoinsAmount(1);
                    coinItems[2].SetCoinIconData(orderedPacks[0].compraInApp, orderedPacks[0].credits, orderedPacks[0].price, orderedPacks[0].name);
                    break;
            }
            // The currency comes from the first pack only and is passed along with every price
            // update.
            currencyType = orderedPacks[0].currency;
        }
    }

    private void UpdatePurchasePrice()
    {
        // Ties keep the lower index because the test uses a strict less-than. For example, with
        // the centre at x 0 and items at -5, 1 and 6, the distances are 5, 1 and 6, so the result
        // is index 1.
        int closerItemIndex = 0;
        
        for (int index = 0; index < coinItems.Length; index++)
        {
            if (Mathf.Abs(myXPosition - coinItems[index].transform.position.x) <
                Mathf.Abs(myXPosition - coinItems[closerItemIndex].transform.position.x))
                closerItemIndex = index;
        }

        // The shared purchase data is written only when the nearest item changes, so most frames
        // do nothing beyond the distance checks.
        if (closerItemIndex != lastCloserItem)
        {
            buyCreditsMenuController.UpdatePrice(coinItems[closerItemIndex], closerItemIndex, currencyType);
            lastCloserItem = closerItemIndex;
        }
    }

    private void Awake()
    {
        ScrollSnap = scrollRect.gameObject.GetComponent<HorizontalScrollSnap>();
        ScrollSnap.SetCallbackWhenSnap(CallbackWhenSnap);
    }

    private void OnEnable()
    {
        myXPosition = gameObject.transform.position.x;
        lastCloserItem = -1;
        SetPackages();
    }

    private void Update()
    {
        UpdatePurchasePrice();
    }
}
