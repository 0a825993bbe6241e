/*
 * Spawns enemies of one tier on a timer. StartSpawning reads the current level and runs SpawnLoop.
 * Each frame, SpawnLoop counts TimeForNextSpawn down by the stage's elapsed time; at zero it draws
 * a new delay from GetNextSpawnTime and calls SpawnNewEnemy. While the level is below ActiveLevel,
 * SpawnNewEnemy hands requests to a fallback spawner. SpawnerData holds both the tuning values and
 * the running state.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class SpawnerData
{
	public int ActiveLevel;
	public int DeactiveLevel;
	public Spawner FallbackSpawner;
	public float BaseTime = 1;
	public float TimePerLevelReduction;
	public float MinimumBeforeRandom = 1;
	public float RandomMinimumTime;
	public float RandomMaximumTime;
	public float RandomXSpawnOffset = 20;
	public AIProxy.EnemyTierType EnemyType;

	internal bool IsActive;
	internal int Level;
	/// <summary>
	/// This starts at -1, so the first pass of SpawnLoop spawns at once.
	/// </summary>
	internal float TimeForNextSpawn = -1;
}


public class Spawner : MonoBehaviour
{
	public Transform myTransform;
	
	public SpawnerData Data = new SpawnerData();

	public void StartSpawning()
	{
		Data.Level = PanelData<DataStage>.i.CurrentLevel;

		// The level is read once per start. A spawner that is already running, or is at or past
		// DeactiveLevel, does not start.
		if (Data.IsActive || Data.Level >= Data.DeactiveLevel)
		{
			return;
		}

		Data.IsActive = true;

		// Started by name, so that StopSpawning can stop it.
		StartCoroutine("SpawnLoop");
	}

	public void StopSpawning()
	{
		if (!Data.IsActive)
		{
			return;
		}

		Data.IsActive = false;

		StopCoroutine("SpawnLoop");
	}

	public void SpawnNewEnemy(Vector3 SpawnPosition)
	{
		// Spawns only while the current enemy count is below both MaxEnemyCount and
		// EnemyWarmupCount.
		if (PanelData<DataStage>.i.MaxEnemyCount > PanelData<DataStage>.i.CurrentEnemyCount && PanelData<DataStage>.i.CurrentEnemyCount < PanelData<DataStage>.i.EnemyWarmupCount)
		{
			if (Data.Level < Data.ActiveLevel)
			{
				// Below ActiveLevel the request goes to the fallback spawner, if there is one,
				// which applies its own checks.
				if (Data.FallbackSpawner != null)
				{
					Data.FallbackSpawner.SpawnNewEnemy(SpawnPosition);
				}
			}
			else
			{
				EnemyManager newEnemy = PanelData<DataCache>.i.Enemies.ActivateItem((int)Data.EnemyType) as EnemyManager;

				// Vector3.zero means no position was given. In that case x is random within the
				// game bounds, y is this spawner's height, and z is the game depth plane.
				if (SpawnPosition != Vector3.zero)
				{
					newEnemy.myT.position = SpawnPosition;
				}
				else
				{
					newEnemy.myT.position = new Vector3(Random.Range(DataPlayer.i.GameBounds.xMin, DataPlayer.i.GameBounds.xMax), myTransform.position.y, DataPlayer.i.GameDepthPlane);
				}
				
			}
		}
	}

	/// <summary>
	/// Because newTime is also Mathf.Clamp's upper bound, the clamp acts only as a floor. For
	/// example, with BaseTime 1, level 3 and reduction 0.2, 0.4 is raised to MinimumBeforeRandom 1.
	/// Then a random amount between RandomMinimumTime and RandomMaximumTime is added.
	/// </summary>
	private float GetNextSpawnTime()
	{
		// Reduce time based on stage
		float newTime = Data.BaseTime - (Data.Level * Data.TimePerLevelReduction);

		// Set a minimum
		newTime = Mathf.Clamp(newTime, Data.MinimumBeforeRandom, newTime);

		// Randomize it
		newTime += Random.Range(Data.RandomMinimumTime, Data.RandomMaximumTime);

		return newTime;
	}

	private IEnumerator SpawnLoop()
	{
		while (Data.IsActive)
		{
			Data.TimeForNextSpawn -= PanelData<DataStage>.i.ElapsedTime;

			if (Data.TimeForNextSpawn <= 0)
			{
				Data.TimeForNextSpawn = GetNextSpawnTime();

				SpawnNewEnemy(Vector3.zero);
			}

			// The loop checks once per frame. StopSpawning ends it by name, and clearing IsActive
			// also ends it at the next check.
			yield return new WaitForEndOfFrame();
		}
	}
}
