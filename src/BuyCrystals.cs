/*
 * Crystal shop panel that hides itself at start and, when Show is called, fills in the pack prices
 * and logs a shop-open event. Its purchase and rewarded-ad handlers go to the store inventory,
 * analytics and two ad networks. Each frame the ad button is enabled only while either network has
 * a rewarded video ready, and it is greyed out otherwise. Close deactivates the panel and raises
 * OnShopClosed.
 */
using UnityEngine;
using System.Collections;
using Soomla.Store;
using AppodealAds.Unity.Api;
using UnityEngine.Cloud.Analytics;
using System.Collections.Generic; 

public class BuyCrystals : MonoBehaviour
{
	private static BuyCrystals instance;

	public UIButton watchAdButton;
	public SpriteText watchAdText;
	public SpriteText mediumPackButton;
	public SpriteText bigPackButton;

	/// <summary>
	/// Starts as an empty delegate so Close can invoke it without a null check.
	/// </summary>
	public System.Action OnShopClosed = delegate {};

	public static BuyCrystals Instance
	{
		get
		{
			if (instance == null)
			{
				instance = GameObject.Find("BuyCrystals").GetComponent<BuyCrystals>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Clearing the static reference makes the next Instance read look the object up again instead
	/// of returning a destroyed component.
	/// </summary>
	public void OnDestroy()
	{
		instance = null;
	}


	private static System.Action cp;

	void Start()
	{
		// Instance is read before the panel is deactivated, because GameObject.Find skips inactive
		// objects and could not find this panel once it is hidden.
		BuyCrystals b = Instance;
		gameObject.SetActive(false);

		var temp = transform.localPosition;
		transform.localPosition = new Vector3(0, 0, temp.z);
	}

	public void Show()
	{
		gameObject.SetActive(true);
		mediumPackButton.Text = IAPManager.priceMediumPack;
		bigPackButton.Text = IAPManager.priceBigPack;

		GoogleAnalytics.Instance.LogEvent("shop", "open");
	}

	void Close()
	{
		gameObject.SetActive(false);
		OnShopClosed();
	}

	void Buy1Pack()
	{
		Debug.LogWarning("BUY 1 PACK");
		StoreInventory.BuyItem("currency_medium_pack");
		UnityAnalytics.Transaction("25 pack crystal", 0.99m, "USD");
	}

	void Buy2Pack()
	{
		Debug.LogWarning("BUY 2 PACK");
		StoreInventory.BuyItem("currency_big_pack");
		UnityAnalytics.Transaction("150 pack crystal", 2.99m, "USD");
	}

	void WatchAd()
	{
		Debug.LogWarning("Watch ad");
		// The 10 crystals are granted as soon as this handler runs, independent of which ad branch
		// is taken below.
		StoreInventory.GiveItem("currency_crystal", 10);

		UnityAnalytics.Transaction("watch video ad", 0.003m, "USD");
        Appodeal.show(AppodealAds.Unity.Common.AppodealAdType.RewardedVideo);

		// Appodeal is used when its rewarded video is loaded, and otherwise Unity Ads is used.
		// Each branch logs a custom event that records that network's readiness.
		if (Appodeal.isLoaded(AppodealAds.Unity.Common.AppodealAdType.RewardedVideo))
		{
			Debug.Log("watch video appodeal ads");
			Appodeal.show(AppodealAds.Unity.Common.AppodealAdType.RewardedVideo);

            string eventName = "video ad";
            IDictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("appodeal ", Appodeal.isLoaded(AppodealAds.Unity.Common.AppodealAdType.RewardedVideo));

            UnityAnalytics.CustomEvent(eventName, parameters);
		}
		else
		{
			UnityEngine.Advertisements.Advertisement.Show("rewardedVideo");
            Debug.Log("watch video UnityAds");
            string eventName = "video ad";
            IDictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("unityads ", UnityEngine.Advertisements.Advertisement.isReady("rewardedVideo"));

            UnityAnalytics.CustomEvent(eventName, parameters);
		}
	}

	void Update()
	{
		if (Appodeal.isLoaded(AppodealAds.Unity.Common.AppodealAdType.RewardedVideo) ||
		    UnityEngine.Advertisements.Advertisement.isReady("rewardedVideo")
		)
		{
			watchAdButton.controlIsEnabled = true;
		}
		else
		{
			watchAdButton.controlIsEnabled = false;
		}

		// Both colours follow controlIsEnabled as it was just set, so the look always matches the
		// button state in the same frame.
		watchAdButton.SetColor(watchAdButton.controlIsEnabled ? Color.white : inactiveButtonColor); 
		watchAdText.SetColor(watchAdButton.controlIsEnabled ? Color.white : inactiveTextColor);
	}

	private Color inactiveButtonColor = new Color(75f / 255f, 42f / 255f, 42f / 255, 1);
	private Color inactiveTextColor = new Color(107f / 255f, 107f / 255f, 107f / 255, 1);
}
