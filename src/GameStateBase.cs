using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// The levels, read from Resources/levels with each level's saved best score and stars, the level
/// chosen in the menu, and the saving of results.
/// </summary>
public class GameStateBase
{
	public enum AchievementState
	{
		None,
		Gold
	}

	/// <summary>
	/// Where a level takes place; its value picks the floor images and the background.
	/// </summary>
	public enum Setting
	{
		Location1,
		Location2,
		Location3
	}

	public class LevelSpecific
	{
		public int rowCount;
		public int colCount;
		public Setting setting;
		public List<Tower.Type> towerTypes;
		public bool fallingCashEnabled;
		public bool upgradesEnabled;
		public List<EnemySpawner.Wave> waves;
	}

	public class Level
	{
		public LevelSpecific specific;
		public int bestScore;
		public int stars;
	}

	/// <summary>
	/// Negative until a level is chosen; Game then plays its debugCurrentLevel.
	/// </summary>
	public static int currentLevel = -1;

	public static List<Level> levels;

	static GameStateBase()
	{
		Load();
	}

	/// <summary>
	/// Reads the levels and what SaveResults kept.
	/// </summary>
	public static void Load()
	{
		var options = new JsonSerializerOptions { IncludeFields = true };
		options.Converters.Add(new JsonStringEnumConverter());
		levels = JsonSerializer.Deserialize<List<Level>>(Resources.Load<TextAsset>("levels").text, options);

		for (int i = 0; i < levels.Count; ++i)
		{
			levels[i].bestScore = PlayerPrefs.GetInt("LEVEL_" + i + "_BEST_SCORE");
			levels[i].stars = PlayerPrefs.GetInt("LEVEL_" + i + "_STARS");
		}

		GameState.achievementWithoutLossTower = (AchievementState)PlayerPrefs.GetInt("ACHIEVEMENT_WITHOUT_LOSS_TOWER");
		GameState.achievementWithoutDamageBase = (AchievementState)PlayerPrefs.GetInt("ACHIEVEMENT_WITHOUT_DAMAGE_BASE");
		GameState.achievementWithoutTowerFire = (AchievementState)PlayerPrefs.GetInt("ACHIEVEMENT_WITHOUT_TOWER_FIRE");
		GameState.achievementEveryTowerPlaced = (AchievementState)PlayerPrefs.GetInt("ACHIEVEMENT_EVERY_TOWER_PLACED");
	}

	public static void SaveResults()
	{
		for (int i = 0; i < levels.Count; ++i)
		{
			PlayerPrefs.SetInt("LEVEL_" + i + "_BEST_SCORE", levels[i].bestScore);
			PlayerPrefs.SetInt("LEVEL_" + i + "_STARS", levels[i].stars);
		}

		PlayerPrefs.SetInt("ACHIEVEMENT_WITHOUT_LOSS_TOWER", (int)GameState.achievementWithoutLossTower);
		PlayerPrefs.SetInt("ACHIEVEMENT_WITHOUT_DAMAGE_BASE", (int)GameState.achievementWithoutDamageBase);
		PlayerPrefs.SetInt("ACHIEVEMENT_WITHOUT_TOWER_FIRE", (int)GameState.achievementWithoutTowerFire);
		PlayerPrefs.SetInt("ACHIEVEMENT_EVERY_TOWER_PLACED", (int)GameState.achievementEveryTowerPlaced);
		PlayerPrefs.Save();
	}
}

public class GameState : GameStateBase
{
	public static AchievementState achievementWithoutLossTower;
	public static AchievementState achievementWithoutDamageBase;
	public static AchievementState achievementWithoutTowerFire;
	public static AchievementState achievementEveryTowerPlaced;
}
