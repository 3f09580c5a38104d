using UnityEngine;
using Soomla.Store;

/// <summary>
/// SaveMe's offer when no ad is ready: the base is saved for crystals. The match stays stopped
/// while it shows.
/// </summary>
public class SaveMeForCristals : MonoBehaviour
{
	public const int SAVE_ME_PRICE = 10;

	static SaveMeForCristals instance;

	public static SaveMeForCristals Instance
	{
		get
		{
			if (instance == null)
			{
				instance = GameObject.Find("SaveMeForCristals").GetComponent<SaveMeForCristals>();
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
		var saveMe = Instance;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// SaveMe's isShowed keeps Game.PauseMonitor from starting the clock and the board from
	/// taking taps while this shows.
	/// </summary>
	public void Show()
	{
		SaveMe.Instance.isShowed = true;
		Time.timeScale = 0;
		Game.Instance.gameOver = true;
		GameInputLocker.LockInput();

		priceText.Text = "" + SAVE_ME_PRICE;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Too few crystals opens the shop over this panel.
	/// </summary>
	void Pay()
	{
		if (StoreInventory.GetItemBalance(GameStoreAssets.CRYSTAL_CURRENCY_ITEM_ID) < SAVE_ME_PRICE)
		{
			BuyCrystals.Instance.Show();
			return;
		}

		StoreInventory.TakeItem(GameStoreAssets.CRYSTAL_CURRENCY_ITEM_ID, SAVE_ME_PRICE);
		Hide();
		Game.Instance.gameOver = false;
		HpText.Instance.OnSaveMe();
		GameInputLocker.UnlockInput();
		Game.Instance.OnSaveMe();
	}

	void Decline()
	{
		Hide();
		Time.timeScale = 1;
		SummaryPanel.Instance.Init(0, 0, 0);
		SummaryPanel.Instance.Show();
	}

	void Hide()
	{
		gameObject.SetActive(false);
		SaveMe.Instance.isShowed = false;
	}
}
