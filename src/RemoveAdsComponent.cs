/*
 * Scroller cell that shows the remove-ads price given to updatePrice; pressing it plays a note and
 * starts the purchase through the shared IAP manager.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

public class RemoveAdsComponent : EnhancedScrollerCellView
{
    public Text priceText;

    void Start()
    {
    }

    void Update()
    {
    }

    public void updatePrice(string price)
    {
        priceText.text = price;
    }

    public void onRemoveAds()
    {
        GameStatic.ins.bgMusicController.playNextNote();
        GameStatic.ins.myIAPManager.OnPurchaseClicked();
    }
}
