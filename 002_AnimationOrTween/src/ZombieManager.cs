using UnityEngine;

/// <summary>
/// Front for the zombie spawner of a run: loads it from Resources and forwards spawn and pause
/// calls, which are dropped while no spawner is loaded.
/// </summary>
public class ZombieManager : MonoBehaviour
{
	private ZombieSpawner _zombieSpawner = null;

	private static ZombieManager _instance = null;

	/// <summary>
	/// Finds an existing manager, or creates one if the scene has none.
	/// </summary>
	public static ZombieManager Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(ZombieManager)) as ZombieManager;

				if (!_instance)
				{
					_instance = new GameObject("ZombieManager").AddComponent(typeof(ZombieManager)) as ZombieManager;
				}
			}

			return _instance;
		}
	}

	/// <summary>
	/// Which kind of zombie an object is, from its behaviour component; Boomer for a zombie with
	/// none of them, None for anything that is not a zombie.
	/// </summary>
	public static ContentEnums.ZombieBehaviorType GetZombieType(GameObject zombie)
	{
		if (zombie == null || zombie.GetComponent<ZombieController>() == null)
		{
			return ContentEnums.ZombieBehaviorType.None;
		}
		if (zombie.GetComponent<ZombieWandererBehavior>() != null)
		{
			return ContentEnums.ZombieBehaviorType.Wanderer;
		}
		if (zombie.GetComponent<ZombieBandBehavior>() != null)
		{
			return ContentEnums.ZombieBehaviorType.Band;
		}
		if (zombie.GetComponent<ZombieFootballBehavior>() != null)
		{
			return ContentEnums.ZombieBehaviorType.Football;
		}
		if (zombie.GetComponent<ZombieBurningBehavior>() != null)
		{
			return ContentEnums.ZombieBehaviorType.Burning;
		}
		return ContentEnums.ZombieBehaviorType.Boomer;
	}

	public void Load()
	{
		// The spawner is created only once; repeated Load calls keep the existing one.
		if (!_zombieSpawner)
		{
			GameObject newObject = Instantiate(Resources.Load("Spawners/ZombieSpawner")) as GameObject;

			if (newObject)
			{
				_zombieSpawner = newObject.GetComponent<ZombieSpawner>();
				newObject.transform.parent = gameObject.transform;
			}
		}
	}

	public void Unload()
	{
		if (_zombieSpawner)
		{
			Destroy(_zombieSpawner.gameObject);
			_zombieSpawner = null;
		}
	}

	/// <summary>
	/// The spawner places the zombie at z = -position in the newest road block; burning zombies
	/// are left out unless spawnBurning is set.
	/// </summary>
	public void SpawnZombie(LDZombieElement element, float position, bool spawnBurning)
	{
		if (_zombieSpawner)
		{
			_zombieSpawner.StartCoroutine(_zombieSpawner.SpawnZombie(element, position, spawnBurning));
		}
	}

	public void SetPause(bool pause)
	{
		if (_zombieSpawner)
		{
			_zombieSpawner.SetPause(pause);
		}
	}
}
