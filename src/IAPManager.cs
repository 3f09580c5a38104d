using UnityEngine;
using Soomla.Store;

/// <summary>
/// Starts the store with GameStoreAssets before any balance is read, and keeps the crystal packs'
/// market prices for the shop.
/// </summary>
public class IAPManager : MonoBehaviour
{
	public static string priceMediumPack = "";
	public static string priceBigPack = "";

	void Awake()
	{
		SoomlaStore.Initialize(new GameStoreAssets());

		priceMediumPack = ((PurchaseWithMarket)GameStoreAssets.CURRENCY_MEDIUM_PACK.PurchaseType).MarketItem.MarketPriceAndCurrency;
		priceBigPack = ((PurchaseWithMarket)GameStoreAssets.CURRENCY_BIG_PACK.PurchaseType).MarketItem.MarketPriceAndCurrency;
	}
}
