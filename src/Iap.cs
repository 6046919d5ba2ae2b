/*
 * Forwards store callbacks to the scene's GUI_shop: each purchase-success override logs the
 * product id and passes it to PurchaseSuccess, and the wait hooks show or hide the shop's wait
 * panel.
 */
using UnityEngine;

public class Iap : IapBase
{
    public BasePlayerStats bps;

    protected override void SuccessSubscription(string pid)
    {
        Debug.Log("IAP    SuccessWithCode " + pid);
        // FindObjectOfType returns null when no GUI_shop is active, so a shop must be loaded when
        // this fires.
        FindObjectOfType<GUI_shop>().PurchaseSuccess(pid);
    }

    protected override void SuccessNONConsumable(string pid)
    {
        Debug.Log("IAP     SuccessNONConsumable .. " + pid);
        FindObjectOfType<GUI_shop>().PurchaseSuccess(pid);
    }

    protected override void SuccessCONSUMABLE(string pid)
    {
        Debug.Log("IAP     SuccessConsumable .. " + pid);

        FindObjectOfType<GUI_shop>().PurchaseSuccess(pid);
    }

    void SaveSecurePreferences(string blah)
    {
    }

    protected override void WaitShow()
    {
        FindObjectOfType<GUI_shop>().ShowWaitPanel();
    }

    protected override void WaitHide()
    {
        FindObjectOfType<GUI_shop>().HideWaitPanel();
    }
}
