/*
 * Drives the in-match panels: pause, the save-me offers after the base's hp runs out, and the
 * summary panel's next, restart and menu actions. Tests read the status string from Play.Do, where
 * speed=0 marks a stopped match and panel names mark what is shown. Level changes are checked
 * through a new Game.Instance, LoadingState.levelToLoad and the PlayerPrefs file on disk. The ad
 * and crystal paths depend on the adReady and crystals options passed to Play.Level.
 */
using System.IO;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class PanelTests
{
	[Fact]
	public void PauseStopsTheMatchWithoutHelpAndResumeStartsIt()
	{
		Play.Level(1);
		Play.Intro();
		var status = Play.Do("click Pause");
		Assert.Contains("speed=0", status);
		Assert.Contains("PauseGame", status);
		Assert.DoesNotContain("PauseHelp", status);
		Assert.Contains("speed=0", Play.Do("wait 2"));
		Assert.Contains("speed=1.5", Play.Do("click PauseResume"));
		Assert.DoesNotContain("PauseGame", Play.Do("status"));
	}

	[Fact]
	public void WithAnAdReadySaveMeCountsDownAndWatchingSavesTheBase()
	{
		Play.Level(1);
		Play.Intro();
		var enemy = Play.Spawn(Enemy.Type.Normal);
		// The base holds 5 hp here, so this empties it and triggers the save-me offer.
		HpText.Instance.SubtractHp(5);
		var status = Play.Do("wait 0.5");
		Assert.Contains("SaveMe", status);
		Assert.Contains("speed=0", status);
		Assert.Equal("5", Play.Find<SpriteText>("SaveMeCounter").Text);
		// Watching the ad must raise the Appodeal shown count by exactly one.
		int shown = AppodealAds.Unity.Api.Appodeal.shown;
		status = Play.Do("click SaveMeButton");
		status = Play.Do("wait 0.5");
		Assert.Contains("hp=5", status);
		Assert.Contains("speed=1.5", status);
		Assert.DoesNotContain("SaveMe", status);
		// The save also clears the enemy that was on the board.
		Assert.False(enemy.gameObject.activeSelf);
		Assert.Equal(shown + 1, AppodealAds.Unity.Api.Appodeal.shown);

		// The second loss ends, within 7 seconds, in a zero-star summary that has no SummaryNext
		// button.
		HpText.Instance.SubtractHp(5);
		status = Play.Do("wait 7");
		Assert.Contains("summary=0 stars=0", status);
		Assert.DoesNotContain("SummaryNext", status);
	}

	[Fact]
	public void WithoutAnAdTheBaseIsSavedForCrystalsOrTheLevelIsLost()
	{
		Play.Level(1, adReady: false, crystals: 12);
		Play.Intro();
		HpText.Instance.SubtractHp(5);
		var status = Play.Do("wait 3");
		Assert.Contains("SaveMeForCristals", status);
		Assert.Contains("speed=0", status);
		// The crystal save costs 10, so 12 crystals become 2.
		status = Play.Do("click SaveMeForCristalsPay");
		Assert.Contains("hp=5", status);
		Assert.Contains("crystals=2", status);
		Assert.Contains("speed=1.5", status);

		HpText.Instance.SubtractHp(5);
		// With only 2 crystals the pay button opens the shop instead, and hp stays at 0.
		status = Play.Do("click SaveMeForCristalsPay");
		Assert.Contains("BuyCrystals", status);
		Assert.Contains("hp=0", status);
		status = Play.Do("click ShopClose");
		// Closing the shop keeps the match stopped until the offer is declined.
		Assert.Contains("speed=0", Play.Do("wait 1"));
		status = Play.Do("click SaveMeForCristalsDecline");
		Assert.Contains("summary=0 stars=0", status);
		Assert.DoesNotContain("SaveMeForCristals", status);
	}

	/// <summary>
	/// Starts the level and opens its summary panel directly, so the Next tests don't have to play
	/// the level through.
	/// </summary>
	static void ShowWon(int level)
	{
		Play.Level(level);
		Play.Intro();
		SummaryPanel.Instance.Init(0, 100, 2);
		SummaryPanel.Instance.Show();
	}

	[Fact]
	public void NextLevelFadesOutAndLoadsTheNextLevelThroughLoading()
	{
		ShowWon(4);
		Play.Do("click SummaryNext");
		var game = Game.Instance;
		Play.Do("wait 0.3");
		// Partway through the transition, the fade camera's sprite is more than half opaque.
		Assert.True(FadeCamera.Instance.GetComponent<PackedSprite>().Color.a > 0.5f);
		Assert.Contains("level=5", Play.Do("wait 0.5"));
		Assert.NotSame(game, Game.Instance);
		// The load passes through LoadingState, and level 4's best score is written to the prefs
		// file before leaving.
		Assert.Equal("Gameplay", LoadingState.levelToLoad);
		Assert.Contains("LEVEL_4_BEST_SCORE", File.ReadAllText(PlayerPrefs.path));
	}

	[Fact]
	public void NextLevelStopsAtLockedLocationsAndAfterTheLastLevel()
	{
		// The level after 11 lies in location 2, so Next stops at that location's lock screen.
		ShowWon(11);
		Play.Do("click SummaryNext");
		Assert.Contains("LOCATION_2_LOCKED", Play.Do("wait 1"));

		// After 23 the same happens for location 3, even once location 2 is owned; owning location
		// 3 lets level 24 load.
		ShowWon(23);
		StoreInventory.GiveItem("location_2", 1);
		Play.Do("click SummaryNext");
		Assert.Contains("LOCATION_3_LOCKED", Play.Do("wait 1"));

		ShowWon(23);
		StoreInventory.GiveItem("location_3", 1);
		Play.Do("click SummaryNext");
		Assert.Contains("level=24", Play.Do("wait 1"));

		// Level 35 has no next level, so Next leads to LEVELS_2.
		ShowWon(35);
		Play.Do("click SummaryNext");
		Assert.Contains("LEVELS_2", Play.Do("wait 1"));
	}

	[Fact]
	public void RestartLoadsTheSameLevelAndMenuSavesAndLeaves()
	{
		Play.Level(2);
		Play.Intro();
		var game = Game.Instance;
		Play.Do("click Pause");
		Play.Do("click PauseRestart");
		var status = Play.Do("wait 1");
		Assert.Contains("level=2", status);
		// Restart builds a fresh Game rather than reusing the old one.
		Assert.NotSame(game, Game.Instance);
		Assert.Contains("speed=1.5", status);

		Play.Intro();
		Play.Do("click Pause");
		Play.Do("click PauseMenu");
		// Going to the menu carries the current level along and stores its stars in the prefs
		// file.
		Assert.Contains("Menu: GameStateBase.currentLevel = 2", Play.Do("wait 1"));
		Assert.Contains("LEVEL_2_STARS", File.ReadAllText(PlayerPrefs.path));
	}
}
