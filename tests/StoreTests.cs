/*
 * Covers crystals (the Soomla currency_crystal balance) and everything that earns or spends them:
 * shop packs through Billing, ads, the welcome-back gift, the crystal crusher, Armageddon and
 * holding a tower for faster fire. It also covers tapping enemies for cash. Play.Level's crystals
 * option sets the starting balance; without it the tests expect 10. Billing's paid switch is
 * static, so the pack test sets it back to false. ShotsWhileHeld steps frames by hand to count
 * bullets while a tower's button is held.
 */
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class StoreTests
{
	static int Crystals { get { return StoreInventory.GetItemBalance("currency_crystal"); } }

	[Fact]
	public void TheCrystalCountShowsAndPopsOnEachChange()
	{
		Play.Level(1, crystals: 7);
		Play.Intro();
		var text = Play.Find<SpriteText>("CrystalText");
		Assert.Equal("7", text.Text);
		Assert.Equal(1, text.transform.localScale.x, 2);
		StoreInventory.GiveItem("currency_crystal", 5);
		Play.Do("wait 0.05");
		Assert.Equal("12", text.Text);
		// Each change makes the text pop, so right after it the scale is above 1.1.
		Assert.True(text.transform.localScale.x > 1.1f);
	}

	[Fact]
	public void OnLevelThreeTheShopOpensAtTheStartWithTooFewCrystalsAndStopsTheMatch()
	{
		// With 9 crystals, level 3 opens the shop at the start and holds the match at speed 0;
		// with 10 it does not.
		Play.Level(3, crystals: 9);
		var status = Play.Intro();
		Assert.Contains("BuyCrystals", status);
		Assert.Contains("speed=0", Play.Do("wait 2"));
		Assert.DoesNotContain("LimitedTimeOffer", status);
		Assert.Equal("$0.99", Play.Find<SpriteText>("ShopMediumPackPrice").Text);
		Assert.Equal("$2.99", Play.Find<SpriteText>("ShopBigPackPrice").Text);

		status = Play.Do("click ShopClose");
		Assert.Contains("speed=1.5", status);
		// Closing that shop resumes play and brings up the limited time offer.
		Assert.Contains("LimitedTimeOffer", status);

		Play.Level(3, crystals: 10);
		Assert.DoesNotContain("BuyCrystals", Play.Intro());
	}

	[Fact]
	public void PacksGoToBillingWhichAnswersUnpaid()
	{
		Play.Level(1);
		Play.Intro();
		Game.Instance.OpenShop();
		Play.Do("click ShopBuy1Pack");
		Play.Do("click ShopBuy2Pack");
		// Billing answers unpaid by default, so both buys leave the 10 crystals and only the
		// product ids are recorded.
		Assert.Equal(10, Crystals);
		Assert.Equal(new[] { GameStoreAssets.CURRENCY_MEDIUM_PACK_PRODUCT_ID, GameStoreAssets.CURRENCY_BIG_PACK_PRODUCT_ID }, Billing.asked.TakeLast(2));

		Billing.SetPaidForTest(true);
		Play.Do("click ShopBuy1Pack");
		Billing.SetPaidForTest(false);
		// A paid medium pack adds 25, so 10 becomes 35.
		Assert.Equal(35, Crystals);
	}

	[Fact]
	public void WatchingAnAdGivesTenCrystalsOnlyWhileOneIsReady()
	{
		Play.Level(1, adReady: false);
		Play.Intro();
		Game.Instance.OpenShop();
		Play.Do("wait 0.05");
		Play.Do("click ShopWatchAd");
		// No ad is ready, so watching gives nothing; once Advertisement.ready is set, one watch
		// adds 10.
		Assert.Equal(10, Crystals);
		UnityEngine.Advertisements.Advertisement.ready = true;
		Play.Do("wait 0.05");
		Play.Do("click ShopWatchAd");
		Assert.Equal(20, Crystals);
	}

	[Fact]
	public void WelcomeBackGivesFiveCrystalsOnANewDayOnce()
	{
		Play.Level(1);
		Assert.DoesNotContain("WelcomeBack", Play.Intro());
		// DayOfYear % 365 + 1 is always a different day from today (day 100 gives 101, day 365
		// gives 1), so the next start counts as a new day.
		PlayerPrefs.SetInt("welcomeBackDate", System.DateTime.Now.DayOfYear % 365 + 1);
		Host.StartLevel(1);
		Assert.Contains("WelcomeBack", Play.Do("wait 1"));
		Play.Do("click WelcomeBackOK");
		// The gift adds 5 to the 10 crystals; a further start on the same day shows nothing.
		Assert.Equal(15, Crystals);
		Host.StartLevel(1);
		Assert.DoesNotContain("WelcomeBack", Play.Do("wait 1"));
	}

	[Fact]
	public void TappingAnEnemyCostsFiveCashForOnePointSevenDamage()
	{
		Play.Level(2);
		Play.Intro();
		var enemy = Play.Spawn(Enemy.Type.Boss);
		Play.Do("wait 0.1");
		var p = enemy.transform.position;
		Play.Do("tap " + p.x + " " + p.y);
		// A tap does 1.7 damage. The boss's life is baseLife × lifeRate / 10, so the bar falls to
		// 1 - 1.7 / life. The tap also costs 5 cash, so 100 becomes 95.
		float life = EnemyBaseValues.baseLife * enemy.lifeRate / 10;
		Assert.Equal(1 - 1.7f / life, enemy.lifeBar.Value, 3);
		Assert.Equal(95, Play.Cash);

		// This leaves 4 cash, below the tap price, so the next tap neither pays nor damages. It
		// reads the enemy's current x, because the boss has moved since.
		CashText.Instance.PayCash(91);
		Play.Do("tap " + enemy.transform.position.x + " " + p.y);
		Assert.Equal(4, Play.Cash);
		Assert.Equal(1 - 1.7f / life, enemy.lifeBar.Value, 3);
	}

	[Fact]
	public void TheCrystalCrusherFreezesAndKillsAnEnemyForACrystal()
	{
		Play.Level(2);
		Play.Intro();
		var enemy = Play.Spawn(Enemy.Type.Boss);
		Play.Do("wait 0.1");
		// Dropping the crusher on the boss freezes it at once and kills it within 2 seconds, for
		// one crystal.
		Play.Do("drag CrystalCrusher " + enemy.transform.position.x + " " + enemy.transform.position.y);
		Assert.True(enemy.iceCubePrefab.activeSelf);
		Play.Do("wait 2");
		Assert.False(enemy.gameObject.activeSelf);
		Assert.Equal(9, Crystals);

		// With no crystals the drop opens the shop instead and freezes nothing.
		Play.Level(2, crystals: 0);
		Play.Intro();
		enemy = Play.Spawn(Enemy.Type.Boss);
		Play.Do("wait 0.1");
		var status = Play.Do("drag CrystalCrusher " + enemy.transform.position.x + " " + enemy.transform.position.y);
		Assert.Contains("BuyCrystals", status);
		Assert.False(enemy.iceCubePrefab.activeSelf);
	}

	[Fact]
	public void ArmageddonKillsEveryEnemyAfterASecondWithCometsForTwentyCrystals()
	{
		Play.Level(3, crystals: 25);
		Play.Intro();
		Play.Spawn(Enemy.Type.Boss);
		Play.Spawn(Enemy.Type.Normal);
		// The first click spends 20 of the 25; the second finds only 5 and opens the shop.
		Play.Do("click Armageddon");
		Assert.Contains("BuyCrystals", Play.Do("click Armageddon"));
		Play.Do("click ShopClose");
		// Enemies survive the first moments while the comets fall, and are gone by 0.8 seconds.
		Assert.Equal(2, Play.Enemies.Length);
		Assert.Contains("powerupArmageddon", AudioSource.played);
		float cometY = GameObject.FindGameObjectsWithTag("Comet").Min(c => c.transform.position.y);
		Play.Do("wait 0.2");
		Assert.True(GameObject.FindGameObjectsWithTag("Comet").Min(c => c.transform.position.y) < cometY);
		Play.Do("wait 0.6");
		Assert.Empty(Play.Enemies);
		Assert.Equal(5, Crystals);

		// With 5 left, a later launch is refused and the enemy survives.
		Play.Spawn(Enemy.Type.Normal);
		Assert.Contains("BuyCrystals", Play.Do("click Armageddon"));
		Assert.Single(Play.Enemies);
	}

	[Fact]
	public void ShakingTheDeviceLaunchesArmageddon()
	{
		Play.Level(3, crystals: 20);
		Play.Intro();
		Play.Spawn(Enemy.Type.Boss);
		// A shake launches Armageddon, spending exactly the 20 it costs.
		Play.Do("shake");
		Play.Do("wait 1");
		Assert.Empty(Play.Enemies);
		Assert.Equal(0, Crystals);
	}

	[Fact]
	public void HoldingATowerWithAnEnemyInRangeFiresFourTimesAsFastForCrystals()
	{
		Play.Level(7);
		Play.Intro();
		var enemy = Play.Spawn(Enemy.Type.Boss);
		Play.Drop("Normal", enemy.row, 0);
		Play.Do("wait 0.4");
		// A 0.3 second hold charges nothing; 120 held frames charge one crystal and fire at least
		// four bullets; a 3 second hold charges two more.
		Play.Do("hold " + enemy.row + ",0 0.3");
		Assert.Equal(10, Crystals);
		int shots = ShotsWhileHeld(120);
		Assert.Equal(9, Crystals);
		Assert.True(shots >= 4, "shots: " + shots);
		Play.Do("hold " + enemy.row + ",0 3");
		Assert.Equal(7, Crystals);
	}

	[Fact]
	public void WithoutCrystalsHoldingATowerKeepsItsNormalRate()
	{
		Play.Level(7, crystals: 0);
		Play.Intro();
		Play.Do("click ShopClose");
		var enemy = Play.Spawn(Enemy.Type.Boss);
		Play.Drop("Normal", enemy.row, 0);
		Play.Do("wait 0.4");
		// With no crystals, 360 held frames fire at most six bullets and charge nothing.
		Assert.True(ShotsWhileHeld(360) <= 6);
		Assert.Equal(0, Crystals);
	}

	/// <summary>Holds the first tower for the given frames and counts the bullets it fires.</summary>
	static int ShotsWhileHeld(int frames)
	{
		int shots = 0;
		var active = new GameObject[0];
		var button = Play.Towers[0].GetComponent<UIButton>();
		// The button stays pressed for exactly the given number of Engine.Frame steps.
		button.Press();
		for (int i = 0; i < frames; ++i)
		{
			Engine.Frame();
			var now = GameObject.FindGameObjectsWithTag("Bullet");
			// A bullet counts as new if it was not tagged in the previous frame, so each bullet is
			// counted once however many frames it lives.
			shots += now.Count(b => !active.Contains(b));
			active = now;
		}
		button.Release();
		return shots;
	}
}
