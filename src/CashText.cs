/*
 * Tracks the spendable cash balance and a running total of cash earned, and shows the balance as
 * text. After every change it enables or greys out each tower button by affordability and
 * refreshes the upgrade panel's buttons. At start it places itself relative to the left screen
 * edge.
 */
using UnityEngine;

public class CashText : MonoBehaviour
{
	static CashText instance;

	public static CashText Instance
	{
		get
		{
			if (instance == null)
			{
				instance = GameObject.Find("CashText").GetComponent<CashText>();
			}
			return instance;
		}
	}

	public void OnDestroy()
	{
		instance = null;
	}

	public TowerButton[] towerButtons;
	public TowerButton towerButtonSimple;
	public TowerButton towerButtonBank;

	[HideInInspector]
	public SpriteText cashText;

	/// <summary>
	/// cashSum changes only in AddCash, while PayCash lowers cash alone, so GetCashSum reports what
	/// was earned rather than the current balance.
	/// </summary>
	private int cash = Game.PLAYER_INITIAL_CASH;
	private int cashSum = Game.PLAYER_INITIAL_CASH;

	void Start()
	{
		Vector3 startPos = transform.localPosition;
		Camera camera = Camera.main;
		// Forces the camera to resize first so orthographicSize is final before the left edge, at
		// -width, is used for placement.
		camera.GetComponent<CameraController>().Update();

		float height = camera.orthographicSize;
		float width = height * camera.aspect;
		transform.localPosition = new Vector3(-width + startPos.x + 600, startPos.y, startPos.z);

		if (Game.Instance.GetCurrentLevel() == 0)
		{
			cash = cashSum = Game.PLAYER_INITIAL_CASH_ON_TUTORIAL;

		}
	
		cashText = GetComponent<SpriteText>();
		AddCash(0);
	}

	void Update()
	{
	}

	public void UpdateTowerButtonsState()
	{
		for (int i = 0; i < towerButtons.Length; ++i)
		{
			bool hasCash = HasCash(towerButtons[i].towerPrice);
			towerButtons[i].GetComponent<UIButton>().controlIsEnabled = hasCash;
			towerButtons[i].background.renderer.enabled = hasCash;
			towerButtons[i].backgroundDisabled.renderer.enabled = !hasCash;
		}
		UpgradePanel.Instance.UpdateUpgradeButtonsState();
	}

	public void AddCash(int newCash)
	{
		cash += newCash;
		cashSum += newCash;

		GetComponent<SpriteText>().Text = "" + cash;
		UpdateTowerButtonsState();

		// Runs on every AddCash, including the AddCash(0) in Start. For example, with a simple
		// tower price of 50 the hint fires once the balance reaches 100.
		if (HasCash(towerButtonSimple.towerPrice*2))
		{
			HintManager.Instance.OnCollectEnoughCash();
		}
	}

	public bool HasCash(int minCash)
	{
		return cash >= minCash;
	}

	public void PayCash(int price)
	{
		cash -= price;

		if (cash < 0)
		{
			Debug.LogError("cash < 0");
		}

		GetComponent<SpriteText>().Text = "" + cash;
		UpdateTowerButtonsState();
	}

	public int GetCashSum()
	{
		return cashSum;
	}
}
