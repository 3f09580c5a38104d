// Stand-in for the Soomla store: the asset classes, balances kept through PlayerPrefs, purchases
// with a virtual currency, and market purchases handed to Billing, the billing stand-in.
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public class VirtualCategory
	{
		public string Name;
		public List<string> GoodItemIds;

		public VirtualCategory(string name, List<string> goodItemIds) { Name = name; GoodItemIds = goodItemIds; }
	}

	public abstract class VirtualItem
	{
		public string Name, Description, ItemId;

		protected VirtualItem(string name, string description, string itemId) { Name = name; Description = description; ItemId = itemId; }
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }

		public int GetBalance() { return StoreInventory.GetItemBalance(ItemId); }
	}

	public abstract class PurchaseType { }

	public class PurchaseWithVirtualItem : PurchaseType
	{
		public string TargetItemId;
		public int Amount;

		public PurchaseWithVirtualItem(string targetItemId, int amount) { TargetItemId = targetItemId; Amount = amount; }
	}

	public class MarketItem
	{
		public string ProductId;
		public double Price;

		/// <summary>
		/// The text is always a dollar sign and Price with two decimals in this stub; in Soomla it
		/// is the localized price the market reports.
		/// </summary>
		public string MarketPriceAndCurrency { get { return "$" + Price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture); } }
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem { ProductId = productId, Price = price }; }
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;

		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId) { PurchaseType = purchaseType; }

		internal virtual void Give() { StoreInventory.GiveItem(ItemId, 1); }
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount;
		public string CurrencyItemId;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
		}

		internal override void Give() { StoreInventory.GiveItem(CurrencyItemId, CurrencyAmount); }
	}

	public static class SoomlaStore
	{
		public static bool Initialize(IStoreAssets assets)
		{
			StoreInfo.Currencies = new List<VirtualCurrency>(assets.GetCurrencies());
			StoreInfo.items.Clear();
			foreach (var g in assets.GetGoods()) StoreInfo.items[g.ItemId] = g;
			foreach (var p in assets.GetCurrencyPacks()) StoreInfo.items[p.ItemId] = p;
			return true;
		}
	}

	public static class StoreInfo
	{
		public static List<VirtualCurrency> Currencies = new List<VirtualCurrency>();
		internal static readonly Dictionary<string, PurchasableVirtualItem> items = new Dictionary<string, PurchasableVirtualItem>();

		public static PurchasableVirtualItem GetPurchasableItem(string itemId) { return items[itemId]; }
	}

	public static class StoreInventory
	{
		const string KEY = "soomla_balance_";

		public static int GetItemBalance(string itemId) { return PlayerPrefs.GetInt(KEY + itemId); }

		public static void GiveItem(string itemId, int amount)
		{
			PlayerPrefs.SetInt(KEY + itemId, GetItemBalance(itemId) + amount);
			PlayerPrefs.Save();
		}

		public static void TakeItem(string itemId, int amount) { GiveItem(itemId, -System.Math.Min(amount, GetItemBalance(itemId))); }

		public static void BuyItem(string itemId)
		{
			var item = StoreInfo.GetPurchasableItem(itemId);
			var withItem = item.PurchaseType as PurchaseWithVirtualItem;
			if (withItem != null)
			{
				// Too little of the target item ends the purchase silently here, where Soomla's
				// BuyItem throws InsufficientFundsException.
				if (GetItemBalance(withItem.TargetItemId) < withItem.Amount) return;
				TakeItem(withItem.TargetItemId, withItem.Amount);
				item.Give();
			}
			else if (Billing.Purchase(((PurchaseWithMarket)item.PurchaseType).MarketItem.ProductId))
			{
				// A market purchase completes at once here and gives the item only when Billing
				// reports it paid; in Soomla it finishes later through the store's purchase
				// events.
				item.Give();
			}
		}
	}

	/// <summary>The billing stand-in: every market purchase is unpaid unless a test sets it paid.</summary>
	public static class Billing
	{
		static bool paid;
		public static readonly List<string> asked = new List<string>();

		/// <summary>For tests only.</summary>
		public static void SetPaidForTest(bool value) { paid = value; }

		internal static bool Purchase(string productId)
		{
			asked.Add(productId);
			Debug.Log("billing: " + productId + (paid ? " paid" : " unpaid"));
			return paid;
		}
	}
}
