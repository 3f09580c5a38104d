/*
 * Declares the store catalogue handed to Soomla: one crystal currency, two location unlocks bought
 * with crystals, and two crystal packs sold through the platform market. The Get methods return
 * fresh arrays built from the shared static items. Ids used elsewhere, such as the crystal id that
 * towers and the welcome panel spend or grant, must match these constants.
 */
using System.Collections.Generic;
using Soomla.Store;

public class GameStoreAssets : IStoreAssets {
	public const string CRYSTAL_CURRENCY_ITEM_ID = "currency_crystal";
	public const string LOCATION_2_ITEM_ID = "location_2";
	public const string LOCATION_3_ITEM_ID = "location_3";
	public const string CURRENCY_MEDIUM_PACK_ITEM_ID = "currency_medium_pack";
	public const string CURRENCY_BIG_PACK_ITEM_ID = "currency_big_pack";
	public const string CURRENCY_MEDIUM_PACK_PRODUCT_ID = "com.elvatix.microbesdefensegermsgonewild.crystalmediumpack";
	public const string CURRENCY_BIG_PACK_PRODUCT_ID = "com.elvatix.microbesdefensegermsgonewild.crystalbigpack";

	/// <summary>
	/// The category's item list is empty, so no goods are assigned to it.
	/// </summary>
	public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory("General", new List<string>() {});

	public static VirtualCurrency CRYSTAL_CURRENCY = new VirtualCurrency(
		"Crystals",
		string.Empty,
		CRYSTAL_CURRENCY_ITEM_ID
		);

	/// <summary>
	/// Both locations are lifetime goods priced at 100 crystals, paid from the virtual balance
	/// rather than with real money.
	/// </summary>
	public static VirtualGood LOCATION_2 = new LifetimeVG(
		"Location 2",
		"location 2",
		LOCATION_2_ITEM_ID,
		new PurchaseWithVirtualItem(CRYSTAL_CURRENCY_ITEM_ID, 100)
	);

	public static VirtualGood LOCATION_3 = new LifetimeVG(
		"Location 3",
		"location 3",
		LOCATION_3_ITEM_ID,
		new PurchaseWithVirtualItem(CRYSTAL_CURRENCY_ITEM_ID, 100)
	);
	
	/// <summary>
	/// The market product id and price set what the store charges; a purchase then credits the
	/// given number of crystals, 25 here and 150 for the big pack.
	/// </summary>
	public static VirtualCurrencyPack CURRENCY_MEDIUM_PACK = new VirtualCurrencyPack(
		"medium crystals pack",
		"medium crystals pack", // will use this description in the store
		CURRENCY_MEDIUM_PACK_ITEM_ID,
		25,																 // number of currencies in the pack
		CRYSTAL_CURRENCY_ITEM_ID,
		new PurchaseWithMarket(CURRENCY_MEDIUM_PACK_PRODUCT_ID, 0.99)
	);

	public static VirtualCurrencyPack CURRENCY_BIG_PACK = new VirtualCurrencyPack(
		"big crystals pack",
		"big crystals pack", // will use this description in the store
		CURRENCY_BIG_PACK_ITEM_ID,
		150,																 // number of currencies in the pack
		CRYSTAL_CURRENCY_ITEM_ID,
		new PurchaseWithMarket(CURRENCY_BIG_PACK_PRODUCT_ID, 2.99)
    );
	
	public int GetVersion() {
		return 2;
	}
	
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{CRYSTAL_CURRENCY};
	}
	
	public VirtualGood[] GetGoods() {
		// Only the two locations are reported as goods; the currency packs are reported separately
		// by GetCurrencyPacks.
		return new VirtualGood[]{LOCATION_2, LOCATION_3};
	}

	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[]{CURRENCY_MEDIUM_PACK, CURRENCY_BIG_PACK};
	}

	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{GENERAL_CATEGORY};
	}
}
