using UnityEngine;

public class CompletePurchase : MonoBehaviour
{
    BuyController bC;
    // Use this for initialization
    void Start()
    {
        bC = FindObjectOfType<BuyController>();
    }

    public void PurchaseDone()
    {
        bC.PurchaseCompleted();
    }

    public void PurchaseError()
    {
        bC.IAPPurchaseErrors("Alto error", false);
    }
}
