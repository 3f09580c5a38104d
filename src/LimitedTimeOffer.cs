/*
 * Popup that finds and caches itself, then starts hidden. Show fills in the big-pack price and
 * reveals it. Buy purchases that pack through the store and hides it again.
 */
using UnityEngine;
using Soomla.Store;

/// <summary>
/// Popup offering the big crystal pack, shown once the shop is closed.
/// </summary>
public class LimitedTimeOffer : MonoBehaviour
{
	static LimitedTimeOffer instance;

	public static LimitedTimeOffer Instance
	{
		get
		{
			if (instance == null)
			{
				instance = GameObject.Find("LimitedTimeOffer").GetComponent<LimitedTimeOffer>();
			}
			return instance;
		}
	}

	public void OnDestroy()
	{
		instance = null;
	}

	public SpriteText priceText;

	void Start()
	{
		// The reference must be cached before the next line hides the object, because
		// GameObject.Find does not return inactive objects.
		var offer = Instance;
		gameObject.SetActive(false);
	}

	public void Show()
	{
		priceText.Text = IAPManager.priceBigPack;
		gameObject.SetActive(true);
	}

	void Buy()
	{
		StoreInventory.BuyItem(GameStoreAssets.CURRENCY_BIG_PACK_ITEM_ID);
		Close();
	}

	void Close()
	{
		gameObject.SetActive(false);
	}
}
