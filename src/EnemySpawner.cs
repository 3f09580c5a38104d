using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the level's waves through Game.SpawnEnemy, one enemy per wave interval, until the
/// enemies' values add up to the wave's value; waves are WAVE_PAUSE seconds apart.
/// </summary>
public class EnemySpawner : MonoBehaviour
{
	const float WAVE_PAUSE = 10;

	public struct EnemyValue
	{
		public Enemy.Type enemyType;
		public float value;
	}

	public class Wave
	{
		public float value;
		public float interval;
		public List<Enemy.Type> enemies;
	}

	static EnemySpawner instance;

	public static EnemySpawner Instance
	{
		get
		{
			if (instance == null)
			{
				instance = GameObject.Find("EnemySpawner").GetComponent<EnemySpawner>();
			}
			return instance;
		}
	}

	public void OnDestroy()
	{
		instance = null;
	}

	EnemyValue[] enemyValues = new EnemyValue[0];
	List<Wave> waves = new List<Wave>();
	float totalValue;
	float finishedWavesValue;
	float spawnedInWave;
	int currentWave;
	float timeToSpawn;
	bool launched;

	public void DefineEnemyValues(EnemyValue[] values)
	{
		enemyValues = values;
	}

	public void SetLevel(List<Wave> levelWaves)
	{
		waves = levelWaves;
		totalValue = 0;
		foreach (var wave in waves)
		{
			totalValue += wave.value;
		}
		finishedWavesValue = 0;
		spawnedInWave = 0;
		currentWave = 0;
		launched = false;
	}

	public void Launch()
	{
		launched = true;
		timeToSpawn = 0;
	}

	public bool IsFinished()
	{
		return currentWave >= waves.Count;
	}

	public bool IsFirstWave()
	{
		return currentWave == 0;
	}

	public bool IsMiddleWave()
	{
		return currentWave > 0 && currentWave < waves.Count - 1;
	}

	public bool IsLastWave()
	{
		return currentWave == waves.Count - 1;
	}

	/// <summary>
	/// Share of the level's enemy value spawned so far: 0 before launch, 1 once every wave is out.
	/// </summary>
	public float GetCurrentProgress()
	{
		if (IsFinished())
		{
			return 1;
		}
		return (finishedWavesValue + Mathf.Min(spawnedInWave, waves[currentWave].value)) / totalValue;
	}

	/// <summary>
	/// Number of the wave being spawned, from 1; the last one once all are out.
	/// </summary>
	public int GetCurrentWave()
	{
		return Mathf.Clamp(currentWave + 1, 1, waves.Count);
	}

	float ValueOf(Enemy.Type type)
	{
		foreach (var v in enemyValues)
		{
			if (v.enemyType == type)
			{
				return v.value;
			}
		}
		return 1;
	}

	void Update()
	{
		if (!launched || IsFinished())
		{
			return;
		}

		timeToSpawn -= Time.deltaTime;
		if (timeToSpawn > 0)
		{
			return;
		}

		var wave = waves[currentWave];
		var type = wave.enemies[Random.Range(0, wave.enemies.Count)];
		Game.Instance.SpawnEnemy(type);
		spawnedInWave += ValueOf(type);
		timeToSpawn = wave.interval;

		if (spawnedInWave >= wave.value)
		{
			finishedWavesValue += wave.value;
			spawnedInWave = 0;
			currentWave++;
			timeToSpawn = WAVE_PAUSE;
		}
	}
}
