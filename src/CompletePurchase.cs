/*
 * Forwards purchase success and failure to the scene's BuyController, reporting a failure with a
 * fixed message and a false flag.
 */
using UnityEngine;

public class CompletePurchase : MonoBehaviour
{
    BuyController buyController;
    // Use this for initialization
    void Start()
    {
        buyController = FindObjectOfType<BuyController>();
    }

    public void PurchaseDone()
    {
        buyController.PurchaseCompleted();
    }

    public void PurchaseError()
    {
        buyController.IAPPurchaseErrors("Alto error", false);
    }
}
