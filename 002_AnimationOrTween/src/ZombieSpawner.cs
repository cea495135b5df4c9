/*
 * Spawns pooled zombies from level-data elements and sets them up according to their behavior
 * type. Awake creates an empty pool and category table. Start fills the pool from the inspector
 * models, groups prefab names by category tag, and subscribes every pooled zombie to the pause
 * event. SpawnZombie is a coroutine that picks a zombie either by exact prefab name or at random
 * within a category. LoadZombie then positions it and copies type-specific settings through one of
 * the Load helpers before the zombie is activated. SetPause stores the flag and forwards it to all
 * subscribed zombies.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ZombieSpawner : MonoBehaviour
{
	/// <summary>
	/// Prefab models handed to the pool; also searched by prefab name to check for burning
	/// behavior.
	/// </summary>
	public ObjectPoolModel[] _zombieModels;
	
	private ObjectPool<ZombieController> _objectPool;
	/// <summary>
	/// Maps a category tag to prefab object names; filled in Start only from models whose tag is
	/// non-empty.
	/// </summary>
	private Dictionary<string, List<string>> _categorizedZombies;
	
	/// <summary>
	/// Multicast delegate built in Start from each pooled zombie's SetPause.
	/// </summary>
	private Action<bool> EventPause;
	private bool _pause;
	
	// Use this for initialization
	void Start ()
	{	
		_objectPool.AllocateAll(_zombieModels);

		foreach (ObjectPoolModel model in _zombieModels)
		{
			ZombieController zombie = model.Prefab.GetComponent<ZombieController>();
			if (zombie.CategoryTag != string.Empty)
			{
				if (!_categorizedZombies.ContainsKey(zombie.CategoryTag))
				{
					_categorizedZombies.Add(zombie.CategoryTag, new List<string>());
				}
				// The stored object name is the key later passed to the pool's HasAny and
				// AcquireObject.
				_categorizedZombies[zombie.CategoryTag].Add(zombie.gameObject.name);
			}
		}
		
		foreach (ZombieController zombie in _objectPool.GetObjects())
		{
			EventPause += zombie.SetPause;
		}
	}
	
	/// <summary>
	/// Unity runs Awake before Start, so the pool and dictionary already exist when Start fills
	/// them.
	/// </summary>
	void Awake()
	{
		_objectPool = new ObjectPool<ZombieController>(gameObject, false);
		_categorizedZombies = new Dictionary<string, List<string>>();
	}
	
	public void OnApplicationQuit()
	{
		_objectPool.ClearAll();
	}

	void Update()
	{
	}
	
	public IEnumerator SpawnZombie(LDZombieElement element, float gap, bool spawnBurning)
	{
		bool loading = true;
		
		// If the named model carries burning behavior while burning spawns are off, the coroutine
		// ends without spawning.
		ObjectPoolModel model = Array.Find(_zombieModels, (obj) => obj.Prefab.name == element.PrefabModel);
		if (model != null)
		{
			ZombieBurningBehavior burning = model.Prefab.gameObject.GetComponent<ZombieBurningBehavior>();
			if(burning != null && !spawnBurning)
			{
				yield break;
			}
		}

		while (loading)
		{
			ZombieController zombie = null;
			if (element.CategoryTag != string.Empty)
			{
				List<string> zombies = _categorizedZombies[element.CategoryTag];
				// A random start followed by a wrap-around scan checks each candidate once. With 3
				// names and random 2, the indices tried are 2, 0, 1, and the first allowed one
				// that is available is taken.
				int random = UnityEngine.Random.Range(0, zombies.Count);
				for (int i = 0; i < zombies.Count; ++i)
				{
					int index = (random + i) % zombies.Count;
					// When spawnBurning is false, names whose prefab has a ZombieBurningBehavior
					// are skipped.
					if (_objectPool.HasAny(zombies[index]) && (spawnBurning || !Array.Find(_zombieModels, (obj) => obj.Prefab.name == zombies[index]).Prefab.GetComponent<ZombieBurningBehavior>()))
					{
						zombie = _objectPool.AcquireObject(zombies[index]);
						break;
					}
				}
			}
			else
			{
				zombie = _objectPool.AcquireObject(element.PrefabModel);
			}
			
			// The zombie stays null when no candidate in the category was available, and nothing
			// is spawned.
			if (zombie != null)
			{
				LoadZombie(zombie, element, gap);
				SceneBlockManager.Instance.AddGameObject(zombie.gameObject);

				zombie.Activate();
			}
			
			// The loop body runs once, after which the coroutine yields a single frame.
			loading = false;
			yield return null;
		}
	}
	
	private static void LoadZombie(ZombieController zombie, LDZombieElement element, float gap)
	{
		Vector3 position = element.Position;
		// Depth comes from gap (gap 5 gives z = -5) and height is forced to zero. The result is
		// added to the zombie's current position rather than replacing it.
		position.z = -gap;
		position.y = 0.0f;
		
		zombie.transform.position += position;
		zombie.transform.rotation = element.Rotation;
		
		// Only the first matching level-data subtype has its settings copied; other element types
		// receive position and rotation only.
		if (element is LDZombieWanderer)
		{
			LoadZombieWanderer (zombie, element as LDZombieWanderer);
		}
		else if (element is LDZombieBand)
		{
			LoadZombieBand (zombie, element as LDZombieBand);
		}
		else if (element is LDZombieFootball)
		{
			LoadZombieFootball (zombie, element as LDZombieFootball);
		}
		else if (element is LDZombieBurning)
		{
			LoadZombieBurning(zombie, element as LDZombieBurning);
		}
	}
	
	public static void LoadZombieWanderer(ZombieController zombie, LDZombieWanderer wanderer)
	{
		ZombieWandererBehavior wandererZombie = zombie.GetComponent<ZombieWandererBehavior>();
		if (wanderer == null)
		{
			Debug.LogError("[ERROR]: ZombieSpawner::LoadZombieWanderer - class missmatch");			
			return;
		}

		wandererZombie.WandererInfo.ThinkTime = wanderer.WandererInfo.ThinkTime;
		wandererZombie.WandererInfo.StartingAngleVariation = wanderer.WandererInfo.StartingAngleVariation;
		wandererZombie.WandererInfo.TurnTime = wanderer.WandererInfo.TurnTime;
		wandererZombie.WandererInfo.MinRotationAngle = wanderer.WandererInfo.MinRotationAngle;
		wandererZombie.WandererInfo.MaxRotationAngle = wanderer.WandererInfo.MaxRotationAngle;
		wandererZombie.WandererInfo.MinWalkSpeed = wanderer.WandererInfo.MinWalkSpeed;
		wandererZombie.WandererInfo.MaxWalkSpeed = wanderer.WandererInfo.MaxWalkSpeed;
		wandererZombie.WandererInfo.MinWalkDuration = wanderer.WandererInfo.MinWalkDuration;
		wandererZombie.WandererInfo.MaxWalkDuration = wanderer.WandererInfo.MaxWalkDuration;
	}
	
	public static void LoadZombieBand(ZombieController zombie, LDZombieBand band)
	{
		ZombieBandBehavior bandZombie = zombie.GetComponent<ZombieBandBehavior>();
		if (band == null)
		{
			Debug.LogError("[ERROR]: ZombieSpawner::LoadZombieBand - class missmatch");
			return;
		}

		int size = band.BandMoves.Length;
		// Each entry is a new BandMove filled through Copy, not the level-data object itself.
		bandZombie.BandMoves = new ZombieBandBehavior.BandMove[size];
		for (int i = 0; i < size; ++i)
		{
			bandZombie.BandMoves[i] = new ZombieBandBehavior.BandMove();
			bandZombie.BandMoves[i].Copy (band.BandMoves[i]);
		}

		bandZombie.LoopMoves = band.LoopMoves;
	}
	
	public static void LoadZombieFootball(ZombieController zombie, LDZombieFootball football)
	{
		ZombieFootballBehavior footBallZombie = zombie.GetComponent<ZombieFootballBehavior>();
		if (football == null)
		{
			Debug.LogError("[ERROR]: ZombieSpawner::LoadZombieFootball - class missmatch");
			return;
		}

		footBallZombie.FootBallInfo.StartThinkTime = football.FootBallInfo.StartThinkTime;
		footBallZombie.FootBallInfo.StartingAngle = football.FootBallInfo.StartingAngle;
		footBallZombie.FootBallInfo.TurnTime = football.FootBallInfo.TurnTime;
		footBallZombie.FootBallInfo.WalkSpeed = football.FootBallInfo.WalkSpeed;
	}

	public static void LoadZombieBurning (ZombieController zombie, LDZombieBurning burning)
	{
		ZombieBurningBehavior burningZombie = zombie.GetComponent<ZombieBurningBehavior>();
		if (burning == null)
		{
			Debug.LogError("[ERROR]: ZombieSpawner::LoadZombieBurning - class missmatch");
			return;
		}

		burningZombie.BurningInfo.RunSpeed = burning.BurningInfo.RunSpeed;
		burningZombie.BurningInfo.WarningTime = burning.BurningInfo.WarningTime;
	}
	
	void FixedUpdate ()
	{
		if (!_pause)
		{	
		}
	}
	
	public void SetPause(bool pause)
	{
		_pause = pause;
		// The null check skips the call when no zombie has subscribed.
		if (EventPause != null)
		{
			EventPause (pause);
		}
	}
}
