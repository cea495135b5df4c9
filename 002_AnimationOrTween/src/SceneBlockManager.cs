using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Streams the road: keeps blocks (LDRoad elements, prefabs under Resources/Blocks) laid out ahead
/// of the hero up to _viewDistance, asking for the next block when the road gets short, moves
/// them toward -z at the world speed and removes those left behind, together with the objects
/// spawned on them. The world stands still while halted (before the run starts and after the
/// hero's death) or paused; Distance is how far it has moved since the road was loaded.
/// </summary>
public class SceneBlockManager : MonoBehaviour
{
	private float _blockLength = 17f;
	private float _viewDistance = 120f;
	private float _despawnDistance = -40f;
	private float _minSpawnPosition = -5f;
	private float _maxSpawnPosition = 5f;

	private Transform _root;
	private List<Transform> _blocks = new List<Transform>();
	private List<float> _blockLengths = new List<float>();
	private List<GameObject> _objects = new List<GameObject>();
	private float _roadEnd;
	private float _worldSpeed;
	private float _distance;
	private bool _pause;
	private bool _halt = true;

	private Action<bool> EventNotifyHalt;
	private Action EventRequestBlock;

	private static SceneBlockManager _instance = null;

	public float Distance { get { return _distance; } }

	/// <summary>
	/// Finds an existing manager, or creates one if the scene has none.
	/// </summary>
	public static SceneBlockManager Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(SceneBlockManager)) as SceneBlockManager;

				if (!_instance)
				{
					_instance = new GameObject("SceneBlockManager").AddComponent(typeof(SceneBlockManager)) as SceneBlockManager;
				}
			}

			return _instance;
		}
	}

	public void Load()
	{
		if (!_root)
		{
			_root = new GameObject("SceneBlocks").transform;
			_root.parent = transform;
			_roadEnd = 0f;
			_distance = 0f;
		}
	}

	public void Unload()
	{
		ReleaseObjects(null);
		if (_root)
		{
			Destroy(_root.gameObject);
		}
		_root = null;
		_blocks.Clear();
		_blockLengths.Clear();
		_roadEnd = 0f;
	}

	public void AddEventNotifyHalt(Action<bool> onHalt)
	{
		EventNotifyHalt += onHalt;
	}

	public void AddEventRequestBlock(Action onRequestBlock)
	{
		EventRequestBlock += onRequestBlock;
	}

	/// <summary>
	/// Halting stops the world; listeners (LevelManager) hear of every change.
	/// </summary>
	public void SetHalt(bool halt)
	{
		_halt = halt;
		if (EventNotifyHalt != null)
		{
			EventNotifyHalt(halt);
		}
	}

	public void SetPause(bool pause)
	{
		_pause = pause;
	}

	public void SetWorldSpeed(float speed)
	{
		_worldSpeed = speed;
	}

	public float GetMinSpawnPosition()
	{
		return _minSpawnPosition;
	}

	public float GetMaxSpawnPosition()
	{
		return _maxSpawnPosition;
	}

	/// <summary>
	/// Appends a block at the end of the road. Position is where the road element starts in its
	/// word; its end position, when set, gives the block length.
	/// </summary>
	public void SetNextBlock(LDRoad road, float position)
	{
		Load();

		GameObject block = Instantiate(Resources.Load("Blocks/" + road.PrefabModel)) as GameObject;
		block.transform.parent = _root;
		block.transform.position = new Vector3(0f, 0f, _roadEnd);

		float length = road.EndPosition > position ? road.EndPosition - position : _blockLength;
		_blocks.Add(block.transform);
		_blockLengths.Add(length);
		_roadEnd += length;
	}

	/// <summary>
	/// Puts an object on the newest block, taking its current position as the place on that
	/// block, so it travels with the road; set a world position after this call to place it
	/// elsewhere.
	/// </summary>
	public void AddGameObject(GameObject go)
	{
		if (_blocks.Count == 0)
		{
			return;
		}

		Vector3 position = go.transform.position;
		go.transform.parent = _blocks[_blocks.Count - 1];
		go.transform.localPosition = position;
		_objects.Add(go);
	}

	/// <summary>
	/// Removes every spawned object from the road; the blocks stay.
	/// </summary>
	public void WipeObjects()
	{
		ReleaseObjects(null);
	}

	void Update()
	{
		if (!_root)
		{
			return;
		}

		if (!_halt && !_pause)
		{
			Vector3 step = new Vector3(0f, 0f, _worldSpeed * Time.deltaTime);
			foreach (Transform block in _blocks)
			{
				block.position = block.position - step;
			}
			_roadEnd -= step.z;
			_distance += step.z;
		}

		// A block whose end passed the despawn line goes, with what was spawned on it.
		while (_blocks.Count > 0 && _blocks[0].position.z + _blockLengths[0] < _despawnDistance)
		{
			Transform block = _blocks[0];
			ReleaseObjects(block);
			_blocks.RemoveAt(0);
			_blockLengths.RemoveAt(0);
			Destroy(block.gameObject);
		}

		// At most a few blocks per frame, and none if a request adds nothing.
		for (int i = 0; i < 8 && _roadEnd < _viewDistance && EventRequestBlock != null; i++)
		{
			float roadEnd = _roadEnd;
			EventRequestBlock();
			if (_roadEnd == roadEnd)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Sends the objects on the given block (every block when null) back to their pool, or
	/// destroys them when they are not pooled. Objects that already left the road are forgotten.
	/// </summary>
	void ReleaseObjects(Transform block)
	{
		for (int i = _objects.Count - 1; i >= 0; i--)
		{
			GameObject go = _objects[i];
			if (!go || !_blocks.Contains(go.transform.parent))
			{
				_objects.RemoveAt(i);
			}
			else if (block == null || go.transform.parent == block)
			{
				_objects.RemoveAt(i);
				PoolableObject pooled = go.GetComponent<PoolableObject>();
				if (pooled != null)
				{
					pooled.Destroy();
				}
				else
				{
					Destroy(go);
				}
			}
		}
	}
}
