/*
 * Covers the upgrade panel that opens when a placed tower is clicked on a level that has upgrades.
 * It tests paying for the power and speed upgrades, the pads that show them on the tower, and what
 * closes the panel. Each upgrade is bought once; its button then turns off and stays off whatever
 * the cash. The status string shows the open panel as UpgradeMarkers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class UpgradeTests
{
	/// <summary>
	/// Finds the tower's PadController, whose speedPad, powerPad and bothPad renderers show which
	/// upgrades have been bought.
	/// </summary>
	static PadController Pads(Tower tower) { return tower.GetComponentInChildren<PadController>(); }

	[Fact]
	public void TappingATowerOpensThePanelWhereUpgradesArePaidOnceEach()
	{
		Play.Level(10);
		Play.Intro();
		Play.Drop("Normal", 1, 3);
		var tower = Play.Towers[0];
		var status = Play.Do("click 1,3");
		Assert.Contains("UpgradeMarkers", status);
		// The panel is placed at the tower's x.
		Assert.Equal(tower.transform.position.x, UpgradePanel.Instance.transform.position.x);
		var power = Play.Find<UIButton>("UpgradePower");
		var speed = Play.Find<UIButton>("UpgradeSpeed");
		Assert.True(power.controlIsEnabled && speed.controlIsEnabled);

		int cash = Play.Cash;
		Play.Do("click UpgradeSpeed");
		Assert.True(tower.speedUpgraded);
		Assert.Equal(cash - tower.upgradePrice, Play.Cash);
		Assert.True(Pads(tower).speedPad.renderer.enabled);
		Assert.False(speed.controlIsEnabled);
		Assert.Contains("towerUpgrade", AudioSource.played);

		// Extra cash does not re-enable the speed upgrade that was already bought.
		CashText.Instance.AddCash(100);
		Assert.False(speed.controlIsEnabled);
		Assert.True(power.controlIsEnabled);
		Play.Do("click UpgradePower");
		Assert.True(tower.powerUpgraded);
		// With both upgrades bought, the tower shows only bothPad.
		Assert.True(Pads(tower).bothPad.renderer.enabled);
		Assert.False(Pads(tower).speedPad.renderer.enabled);

		// Putting the boss on row 1 lines it up with the tower so that it fires; the power upgrade
		// gives its bullets 0.95 damage.
		Play.Spawn(Enemy.Type.Boss).row = 1;
		Play.Until(() => GameObject.FindGameObjectsWithTag("Bullet").Length > 0, 3);
		Assert.Equal(0.95f, GameObject.FindGameObjectsWithTag("Bullet")[0].GetComponent<BulletSimple>().damage);
	}

	[Fact]
	public void UpgradeButtonsNeedTheCash()
	{
		Play.Level(10);
		Play.Intro();
		Play.Drop("Normal", 1, 3);
		Play.Do("click 1,3");
		// Leaving 49 cash, under the price, disables the power button, and clicking it buys
		// nothing.
		CashText.Instance.PayCash(Play.Cash - 49);
		Assert.False(Play.Find<UIButton>("UpgradePower").controlIsEnabled);
		Play.Do("click UpgradePower");
		Assert.False(Play.Towers[0].powerUpgraded);
	}

	[Fact]
	public void APowerUpgradedBankDropsFifteen()
	{
		Play.Level(10);
		Play.Intro();
		Play.Drop("Bank", 0, 0);
		Play.Do("click 0,0");
		Play.Do("click UpgradePower");
		Assert.True(Pads(Play.Towers[0]).powerPad.renderer.enabled);
		// After one second, the next 15 seconds add exactly one upgraded bank drop.
		Play.Do("wait 1");
		int cash = Play.Cash;
		Play.Do("wait 15");
		Assert.Equal(cash + Game.BANK_CASH_VALUE_UPGRADED, Play.Cash);
	}

	[Fact]
	public void ATowerButtonOrTheSelectedTowersDeathClosesThePanel()
	{
		Play.Level(10);
		Play.Intro();
		Play.Drop("Bank", 2, 8);
		Assert.Contains("UpgradeMarkers", Play.Do("click 2,8"));
		// Holding a tower button closes the panel, and so does killing the selected tower with
		// Hit(100).
		Assert.DoesNotContain("UpgradeMarkers", Play.Do("hold ButtonBank 0.1"));

		Play.Do("click 2,8");
		Play.Towers[0].Hit(100);
		Assert.DoesNotContain("UpgradeMarkers", Play.Do("status"));
	}

	[Fact]
	public void WithoutUpgradesThePanelDoesNotOpen()
	{
		// Level 7 has no upgrades, so clicking a tower opens no panel.
		Play.Level(7);
		Play.Intro();
		Play.Drop("Normal", 1, 3);
		Assert.DoesNotContain("UpgradeMarkers", Play.Do("click 1,3"));
	}
}
