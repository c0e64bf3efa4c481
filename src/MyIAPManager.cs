/*
 * Starts the "remove_ads" purchase and hands the main UI either the transaction id on success or a
 * failure notice.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class MyIAPManager : MonoBehaviour
{
    public void OnPurchaseClicked()
    {
        Billing.Purchase("remove_ads", transId => GameStatic.ins.mainUI.RemoveAdsSuccess(transId),
            reason => GameStatic.ins.mainUI.RemoveAdsFail());
    }
}
