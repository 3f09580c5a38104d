using UnityEngine;

/// <summary>
/// Opens at a tapped tower once upgrades are unlocked: a power and a speed upgrade, each bought
/// once for the tower's upgrade price in cash.
/// </summary>
public class UpgradePanel : MonoBehaviour
{
	static UpgradePanel instance;

	/// <summary>
	/// Null when the scene has no upgrade panel (or it is already destroyed).
	/// </summary>
	public static UpgradePanel Instance
	{
		get
		{
			if (instance == null)
			{
				var go = GameObject.Find("UpgradePanel");
				if (go != null)
				{
					instance = go.GetComponent<UpgradePanel>();
				}
			}
			return instance;
		}
	}

	public void OnDestroy()
	{
		instance = null;
	}

	// The markers and the two buttons; the panel object itself stays active, so Instance finds it.
	public GameObject panel;
	public UIButton powerButton;
	public UIButton speedButton;

	[HideInInspector]
	public Tower selectedTower;

	void Start()
	{
		panel.SetActive(false);
	}

	public void Open(Tower tower)
	{
		if (!Game.Instance.UPGRADES_UNLOCKED)
		{
			return;
		}

		selectedTower = tower;
		Vector3 towerPos = tower.transform.position;
		transform.position = new Vector3(towerPos.x, towerPos.y, transform.position.z);
		panel.SetActive(true);
		UpdateUpgradeButtonsState();
	}

	public void Close()
	{
		panel.SetActive(false);
	}

	public void UpdateUpgradeButtonsState()
	{
		if (selectedTower == null)
		{
			return;
		}

		bool hasCash = CashText.Instance.HasCash(selectedTower.upgradePrice);
		powerButton.controlIsEnabled = hasCash && !selectedTower.powerUpgraded;
		speedButton.controlIsEnabled = hasCash && !selectedTower.speedUpgraded;
	}

	void UpgradePower()
	{
		selectedTower.powerUpgraded = true;
		OnUpgraded();
	}

	void UpgradeSpeed()
	{
		selectedTower.speedUpgraded = true;
		OnUpgraded();
	}

	void OnUpgraded()
	{
		CashText.Instance.PayCash(selectedTower.upgradePrice);
		selectedTower.GetComponentInChildren<PadController>().SetPads(selectedTower.speedUpgraded, selectedTower.powerUpgraded);
		SoundsContainer.Instance.towerUpgrade.Play();
	}
}
