/*
 * Checks per-level setup through the Play driver: board size, which tower buttons appear and
 * where, backgrounds, unlock popups, difficulty-driven enemy stats and colours read from the
 * params JSON. Each test starts a level with Play.Level, usually runs the intro with Play.Intro,
 * and then reads either the returned status string or objects in the scene. The difficulty test
 * changes the global config, so it restores that config in a finally block.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelTests
{
	[Fact]
	public void ALevelBuildsItsBoardSettingAndOnlyItsTowerButtonsPackedLeft()
	{
		Play.Level(5);
		var status = Play.Intro();
		Assert.Contains("board=5x9", status);
		Assert.Contains("buttons=[Bank Normal Freezer ShiftBack]", status);
		Assert.DoesNotContain("Barrier", status);
		// Buttons are packed from -500 in steps of 110, so the four present buttons sit at -500 to
		// -170, with no gap left for the absent Barrier.
		Assert.Equal(new[] { -500f, -390f, -280f, -170f },
			new[] { "Bank", "Normal", "Freezer", "ShiftBack" }.Select(n => GameObject.Find("Button" + n).transform.localPosition.x));
		Assert.Equal("Background1", Game.Instance.backgroundObject.renderer.material.mainTexture.name);

		Play.Level(13);
		status = Play.Intro();
		Assert.Contains("board=6x8", status);
		Assert.Contains("Barrier", status);
		// Expects half as many FloorLight2 objects as there are cells on a 6-row board of
		// MAX_BOARD_COLS columns.
		Assert.Equal(Game.MAX_BOARD_COLS * 6 / 2, GameObject.FindGameObjectsWithTag("Untagged").Count(o => o.name == "FloorLight2"));
		Assert.Equal("Background2", Game.Instance.backgroundObject.renderer.material.mainTexture.name);
	}

	[Fact]
	public void TheUnlockPopupShowsTheParamsTextOnceAndNotOnTheNextRun()
	{
		Play.Level(4);
		var status = Play.Do("wait 6");
		Assert.Contains("PowerupPopup", status);
		Assert.Equal(MenuState.jsonParamsRoot.GetObject("popupTowerContent").GetString("towerFreezerDescription"),
			Play.Find<SpriteText>("PopupTowerDescription").Text);
		Assert.NotNull(GameObject.Find("FreezerIcon"));
		Assert.Null(GameObject.Find("PopupTapEnemy_EN"));
		Play.Do("click PopupOK");
		Assert.DoesNotContain("PowerupPopup", Play.Do("wait 1"));

		// Reloading prefs and restarting level 4 shows that the popup was stored as seen, not only
		// dismissed in memory.
		PlayerPrefs.Reload();
		Host.StartLevel(4);
		Assert.DoesNotContain("PowerupPopup", Play.Do("wait 6"));

		// Level 1 shows the tap-enemy popup in its _EN variant only.
		Play.Level(1);
		Play.Do("wait 6");
		Assert.NotNull(GameObject.Find("PopupTapEnemy_EN"));
		Assert.Null(GameObject.Find("PopupTapEnemy_RU"));
	}

	/// <summary>
	/// Replaces the config with one holding only the given difficulty. It then sets the private
	/// static _difficulty in EnemyBaseValues to -1, so that the next read of baseLife, baseSpeed or
	/// baseDamage picks up the new value.
	/// </summary>
	static void Difficulty(int difficulty)
	{
		MenuState.jsonConfigRoot = JSONObject.Parse("{\"difficulty\": " + difficulty + "}");
		typeof(EnemyBaseValues).GetField("_difficulty", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
	}

	[Fact]
	public void DifficultyFromConfigSetsTheEnemiesBaseLifeSpeedAndDamage()
	{
		var config = MenuState.jsonConfigRoot;
		try
		{
			Difficulty(1);
			Assert.Equal(new[] { 10f, 50f, 1f }, new[] { EnemyBaseValues.baseLife, EnemyBaseValues.baseSpeed, EnemyBaseValues.baseDamage });
			Difficulty(3);
			Assert.Equal(new[] { 20f, 100f, 2f }, new[] { EnemyBaseValues.baseLife, EnemyBaseValues.baseSpeed, EnemyBaseValues.baseDamage });

			Play.Level(2);
			Play.Intro();
			var enemy = Play.Spawn(Enemy.Type.Normal);
			Play.Do("wait 1");
			float x = enemy.transform.position.x;
			Play.Do("wait 1");
			// At difficulty 3 a Normal enemy covers 100 × 0.3 × 1.5 = 45 units in one second; the
			// ±15% window is 38.25 to 51.75.
			Assert.InRange(x - enemy.transform.position.x, 100 * 0.3f * 1.5f * 0.85f, 100 * 0.3f * 1.5f * 1.15f);
		}
		finally
		{
			MenuState.jsonConfigRoot = config;
			// Difficulty overwrites jsonConfigRoot, so the saved config is assigned again after
			// it.
			Difficulty(2);
			MenuState.jsonConfigRoot = config;
		}
	}

	[Fact]
	public void TheColorizersTintFromTheParams()
	{
		Play.Level(1);
		Play.Intro();
		var cash = MenuState.GetColor(MenuState.jsonParamsRoot.GetObject("colors").GetObject("cash"));
		Assert.Equal(cash, Play.Find<SpriteText>("CashText").color);
		Assert.Equal(214f / 255f, cash.g, 3);
		Assert.Equal(MenuState.GetColor(MenuState.jsonParamsRoot.GetObject("colors").GetObject("slider")), Play.Find<UISlider>("LevelProgress").color);
	}
}
