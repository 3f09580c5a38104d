using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a level on a fresh engine with its own PlayerPrefs file, as the start does.</summary>
public static class Play
{
	public static void Level(int level, bool adReady = true, int crystals = 10)
	{
		Debug.quiet = true;
		Engine.Reset();
		Engine.exceptions.Clear();
		PlayerPrefs.path = Path.GetTempFileName();
		File.WriteAllText(PlayerPrefs.path, "{\"soomla_balance_currency_crystal\":" + crystals + "}");
		GameStateBase.Load();
		UnityEngine.Random.seed = 1;
		AppodealAds.Unity.Api.Appodeal.loaded = adReady;
		UnityEngine.Advertisements.Advertisement.ready = adReady;
		Host.Setup();
		Host.StartLevel(level);
	}

	/// <summary>Runs the input line and returns the status line.</summary>
	public static string Do(string line)
	{
		var status = Host.Execute(line);
		Assert.Empty(Engine.exceptions);
		return status;
	}

	/// <summary>Runs the intro sweep to its end (closing the unlock popup where there is one).</summary>
	public static string Intro()
	{
		var status = Do("wait 6");
		if (status.Contains("PowerupPopup")) status = Do("click PopupOK");
		return Do("wait 1");
	}

	/// <summary>Drags the tower button of that type onto the cell.</summary>
	public static string Drop(string tower, int row, int col)
	{
		return Do("drag Button" + tower + " " + (-488 + 122 * col) + " " + Game.Instance.GetRowCenterY(row));
	}

	/// <summary>An enemy of that type, spawned as the spawner does.</summary>
	public static Enemy Spawn(Enemy.Type type)
	{
		var before = Enemies;
		Game.Instance.SpawnEnemy(type);
		return Enemies.Single(e => !before.Contains(e));
	}

	/// <summary>Runs in steps of 0.05 s until the condition holds (at most the given seconds).</summary>
	public static void Until(System.Func<bool> condition, float seconds = 10)
	{
		for (float t = 0; t < seconds && !condition(); t += 0.05f) Do("wait 0.05");
		Assert.True(condition());
	}

	public static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

	public static int Cash { get { return int.Parse(Find<SpriteText>("CashText").Text); } }

	public static Tower[] Towers { get { return GameObject.FindGameObjectsWithTag("Tower").Select(t => t.GetComponent<Tower>()).ToArray(); } }

	public static Enemy[] Enemies { get { return GameObject.FindGameObjectsWithTag("Enemy").Select(t => t.GetComponent<Enemy>()).ToArray(); } }
}
