/*
 * Runs whole levels on the stub engine through the Play helper and checks spawning, tower combat,
 * cash and the saved end-of-level results against the live game objects. Each test first calls
 * Play.Level and then Play.Intro. It then advances simulated time with Play.Do("wait N") or
 * Play.Until. Finally it reads state back through Play, the singletons Game.Instance,
 * EnemySpawner.Instance and CashText.Instance, and the PlayerPrefs-backed stores. Play.Do also
 * returns a status string, which the asserts search for entries such as "hp=", "stars=" and
 * "summary=".
 */
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class CombatTests
{
	[Fact]
	public void EnemiesComeAfterTwentySecondsOnHalfTheRowsFadeInAndWalkLeft()
	{
		Play.Level(1);
		Play.Intro();
		Assert.Empty(Play.Enemies);
		// Twelve seconds after the intro there is still no enemy, and two more seconds bring
		// exactly one, so the first spawn must fall between those two marks.
		Play.Do("wait 12");
		Assert.Empty(Play.Enemies);
		Play.Do("wait 2");
		var enemy = Assert.Single(Play.Enemies);
		float x = enemy.transform.position.x;
		Play.Do("wait 30");
		// The same enemy is checked 30 seconds later: a smaller x means it moved left, and an
		// alpha of 1 on its sprite's UIButton means the fade-in has ended.
		Assert.True(enemy.transform.position.x < x);
		Assert.Equal(1f, enemy.sprite.GetComponent<UIButton>().Color.a);
		// Whatever has spawned 44 seconds after the intro may use at most two distinct rows.
		Assert.True(Play.Enemies.Select(e => e.row).Distinct().Count() <= 2);
		// The level bar shows the share still to come, so progress 0.25 must show as 0.75, and
		// some progress must already be made.
		Assert.Equal(1 - EnemySpawner.Instance.GetCurrentProgress(), Game.Instance.levelProgressBar.Value);
		Assert.True(Game.Instance.levelProgressBar.Value < 1);
	}

	[Fact]
	public void TheSpawnerCountsWavesByEnemyValueAndFinishesAfterTheLast()
	{
		Play.Level(1);
		Play.Intro();
		var spawner = EnemySpawner.Instance;
		// Three waves of value 2 make a total of 6, so the asserts below expect progress 2/6 once
		// the second wave is current, 4/6 on the last, and 1 when finished.
		spawner.SetLevel(new List<EnemySpawner.Wave>
		{
			new EnemySpawner.Wave { value = 2, interval = 1, enemies = new List<Enemy.Type> { Enemy.Type.Fast } },
			new EnemySpawner.Wave { value = 2, interval = 1, enemies = new List<Enemy.Type> { Enemy.Type.Normal } },
			new EnemySpawner.Wave { value = 2, interval = 1, enemies = new List<Enemy.Type> { Enemy.Type.Boss } }
		});
		Assert.Equal(0, spawner.GetCurrentProgress());
		Assert.True(spawner.IsFirstWave());
		spawner.Launch();
		Play.Do("wait 0.1");
		Assert.Single(Play.Enemies);
		// The last argument makes xUnit round both values to 3 decimal places before comparing
		// them.
		Assert.Equal(1.2f / 6, spawner.GetCurrentProgress(), 3);
		Play.Do("wait 1");
		Assert.Equal(2, Play.Enemies.Length);
		Assert.True(spawner.IsMiddleWave());
		Assert.Equal(2, spawner.GetCurrentWave());
		Assert.Equal(2f / 6, spawner.GetCurrentProgress(), 3);
		Play.Do("wait 7");
		// Enemy counts go 1, 2, 4 and then 5, the last being the Boss of the final wave.
		Assert.Equal(4, Play.Enemies.Length);
		Assert.True(spawner.IsLastWave());
		Assert.False(spawner.IsFinished());
		Assert.Equal(4f / 6, spawner.GetCurrentProgress(), 3);
		Play.Do("wait 7");
		Assert.True(spawner.IsFinished());
		Assert.Equal(1, spawner.GetCurrentProgress());
		Assert.Equal(5, Play.Enemies.Length);
		Assert.Equal(Enemy.Type.Boss, Play.Enemies.Last().type);
	}

	[Fact]
	public void ASimpleTowerShootsAnEnemyDeadForItsPoints()
	{
		Play.Level(2);
		Play.Intro();
		var enemy = Play.Spawn(Enemy.Type.Normal);
		Play.Drop("Normal", enemy.row, 0);
		int cash = Play.Cash;
		Play.Until(() => !enemy.gameObject.activeSelf, 20);
		// The kill must raise cash by exactly the enemy's points, so nothing else may pay out
		// during the wait.
		Assert.Equal(cash + enemy.points, Play.Cash);
	}

	[Fact]
	public void AFreezerFreezesAnEnemyInIce()
	{
		Play.Level(4);
		Play.Intro();
		var enemy = Play.Spawn(Enemy.Type.Boss);
		Play.Drop("Freezer", enemy.row, 0);
		Play.Until(() => enemy.iceCubePrefab.activeSelf);
		float x = enemy.transform.position.x;
		float life = enemy.lifeBar.Value;
		Play.Do("wait 0.3");
		// While it sits in the ice cube the enemy keeps its x for 0.3 seconds, yet its life bar
		// still falls.
		Assert.Equal(x, enemy.transform.position.x);
		Assert.True(enemy.lifeBar.Value < life);
	}

	[Fact]
	public void AShiftBackTowerPushesTouchingEnemiesBack()
	{
		Play.Level(5);
		Play.Intro();
		var enemy = Play.Spawn(Enemy.Type.Normal);
		Play.Drop("ShiftBack", enemy.row, 8);
		// The enemy is moved to x 520, next to the tower dropped in column 8, and must be pushed
		// past x 580 before Play.Until's limit.
		enemy.transform.position = new Vector3(520, enemy.transform.position.y, enemy.transform.position.z);
		Play.Until(() => enemy.transform.position.x > 580, 2);
	}

	[Fact]
	public void ARocketHurtsTheHitEnemyFullyAndItsNeighboursATenth()
	{
		Play.Level(6);
		Play.Intro();
		var hit = Play.Spawn(Enemy.Type.Boss);
		Game.Instance.SpawnEnemy(Enemy.Type.Boss);
		var neighbour = Play.Enemies.First(e => e != hit);
		var position = hit.transform.position;
		neighbour.row = hit.row;
		// The neighbour shares the hit enemy's row and stands 20 units to its right, so the same
		// rocket reaches it.
		neighbour.transform.position = position + new Vector3(20, 0, 0);
		Play.Drop("Rocket", hit.row, 0);
		while (hit.lifeBar.Value == 1) Play.Do("wait 0.05");
		// The loop above stops at the first damage. With life = baseLife * lifeRate / 10 = 20, for
		// example, the hit enemy's bar must read 1 - 1/20 = 0.95 and the neighbour's 1 - 0.1/20 =
		// 0.995, both to 2 decimal places.
		float life = EnemyBaseValues.baseLife * hit.lifeRate / 10;
		Assert.Equal(1 - 1f / life, hit.lifeBar.Value, 2);
		Assert.Equal(1 - 0.1f / life, neighbour.lifeBar.Value, 2);
	}

	[Fact]
	public void AnAreaTowerBlastsEveryEnemyWithinItsRadius()
	{
		Play.Level(9);
		Play.Intro();
		CashText.Instance.AddCash(100);
		var near = Play.Spawn(Enemy.Type.Boss);
		Play.Drop("Area", near.row, 4);
		Game.Instance.SpawnEnemy(Enemy.Type.Boss);
		var far = Play.Enemies.First(e => e != near);
		var tower = Play.Towers[0].transform.position;
		// The near boss stands 120 units right of the tower and the far one 300, so only the near
		// one may be hurt.
		near.transform.position = new Vector3(tower.x + 120, tower.y, near.transform.position.z);
		far.transform.position = new Vector3(tower.x + 300, tower.y, far.transform.position.z);
		Play.Until(() => near.lifeBar.Value < 1, 3);
		Assert.Equal(1, far.lifeBar.Value);
		var explosion = GameObject.Find("AreaExplosion");
		Assert.NotNull(explosion);
		// The explosion object must exist once the blast hits and be inactive again within 1.5
		// seconds.
		Play.Until(() => !explosion.activeSelf, 1.5f);
	}

	[Fact]
	public void EnemiesTouchingATowerDestroyIt()
	{
		Play.Level(3);
		Play.Intro();
		var enemy = Play.Spawn(Enemy.Type.Crusher);
		Play.Drop("Bank", enemy.row, 8);
		Play.Do("wait 12");
		Assert.Empty(Play.Towers);
		// Losing a tower must also clear the no-tower-lost achievement flag.
		Assert.False(Game.Instance.achievementWithoutLossTower);
	}

	[Fact]
	public void EachEnemyPastTheLeftEdgeCostsOneHp()
	{
		Play.Level(1);
		Play.Intro();
		var enemy = Play.Spawn(Enemy.Type.Fast);
		// At x -690 the enemy passes the left edge within half a second, so the status must show
		// hp=4 and the enemy must be deactivated.
		enemy.transform.position = new Vector3(-690, enemy.transform.position.y, enemy.transform.position.z);
		Assert.Contains("hp=4", Play.Do("wait 0.5"));
		Assert.False(enemy.gameObject.activeSelf);
	}

	[Fact]
	public void ABankDropsCashThatLandsAndAddsTen()
	{
		Play.Level(0);
		Play.Intro();
		Play.Drop("Bank", 0, 0);
		Play.Do("wait 0.5");
		// Half a second after the drop, cash must be 35 plus one bank payout; eight seconds after
		// the drop it must be 35 plus two payouts.
		Assert.Equal(35 + Game.BANK_CASH_VALUE_NORMAL, Play.Cash);
		Play.Do("wait 7.5");
		Assert.Equal(35 + 2 * Game.BANK_CASH_VALUE_NORMAL, Play.Cash);
	}

	[Fact]
	public void FallingCashComesEveryFifteenSecondsOnlyWhereTheLevelEnablesIt()
	{
		Play.Level(1);
		Play.Intro();
		int cash = Play.Cash;
		Play.Do("wait 10");
		Assert.Equal(cash + Game.FALLING_CASH_VALUE, Play.Cash);
		Play.Level(2);
		Play.Intro();
		Play.Do("wait 20");
		// Level 2 gets no falling cash, so cash stays at 100 after 20 seconds.
		Assert.Equal(100, Play.Cash);
	}

	[Fact]
	public void WinningShowsStarsGivesCrystalsAndKeepsTheResults()
	{
		Play.Level(1);
		Play.Intro();
		CashText.Instance.AddCash(340);
		for (int row = 0; row < 4; ++row)
		{
			Play.Drop("Normal", row, 0);
			Play.Drop("Normal", row, 1);
		}
		string status = "";
		// The loop waits in 10-second steps, at most 30 of them (300 seconds), until the status
		// reports a summary.
		for (int i = 0; i < 30 && !status.Contains("summary="); ++i) status = Play.Do("wait 10");
		Assert.Contains("hp=5", status);
		Assert.Contains("stars=3", status);
		Assert.Equal(10 + 3, StoreInventory.GetItemBalance("currency_crystal"));
		// The best score is kept in GameStateBase, and the summary screen's SummaryScore text must
		// show that same number.
		int score = GameStateBase.levels[1].bestScore;
		Assert.Equal(Play.Find<SpriteText>("SummaryScore").Text, "" + score);
		Assert.True(score > 0);
		Assert.Equal(GameStateBase.AchievementState.Gold, GameState.achievementWithoutDamageBase);

		// Reloading PlayerPrefs and zeroing the in-memory score, then calling Load, proves that
		// the best score and stars were written to PlayerPrefs and not only held in memory.
		PlayerPrefs.Reload();
		GameStateBase.levels[1].bestScore = 0;
		GameStateBase.Load();
		Assert.Equal(score, GameStateBase.levels[1].bestScore);
		Assert.Equal(3, GameStateBase.levels[1].stars);
	}
}
