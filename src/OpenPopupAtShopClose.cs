/*
 * Watches a shop object and, once the shop becomes inactive, shows the given limited-time offer
 * and removes itself. Create builds a fresh GameObject that holds the watcher.
 */
using UnityEngine;

public class OpenPopupAtShopClose : MonoBehaviour
{

    BuyCrystals shop;
    LimitedTimeOffer popup;

    public static OpenPopupAtShopClose Create(BuyCrystals inShop, LimitedTimeOffer inPopup)
    {
        var go = new GameObject("OpenPopupAtShopClose");
        return go.AddComponent<OpenPopupAtShopClose>().set(inShop, inPopup);
    }

    OpenPopupAtShopClose set(BuyCrystals inShop, LimitedTimeOffer inPopup)
    {
        this.shop = inShop;
        this.popup = inPopup;
        return this;
    }
    

    // Update is called once per frame
    void Update()
    {
        if (! shop.gameObject.activeSelf)
        {
            popup.Show();
            // Disabling first stops any further Update before the deferred Destroy takes effect,
            // so the popup is shown once.
            enabled = false;
            Destroy(gameObject);
        }
    }


}
