using UnityEngine;

/// <summary>
/// Pooled zombie: runs its own state machine (ZombieStateNone until a behaviour sets another
/// state), stops while paused and returns to the pool once the road carries it behind the camera.
/// </summary>
public class ZombieController : PoolableObject
{
	/// <summary>
	/// Base of the zombie's states; _owner is the zombie.
	/// </summary>
	public abstract class ZombieControllerState : Fsm<ZombieController>.StateBase
	{
	}

	/// <summary>
	/// Spawner category; empty means the zombie is only spawned by its prefab name.
	/// </summary>
	public string _categoryTag = string.Empty;
	public float _outOfScreen = -30f;

	Animation _animations;
	Fsm<ZombieController> _fsm;
	ZombieStateNone _stateNone;
	bool _pause;

	public string CategoryTag { get { return _categoryTag; } }
	public Animation Animations { get { return _animations; } }

	void Awake()
	{
		_animations = GetComponentInChildren<Animation>();

		_stateNone = new ZombieStateNone();
		_fsm = new Fsm<ZombieController>(this, new Fsm<ZombieController>.StateBase[] { _stateNone }, _stateNone);
	}

	public override void OnActivate()
	{
		_fsm.Reset();
	}

	void Update()
	{
		if (_pause)
		{
			return;
		}

		_fsm.Update();

		if (transform.position.z <= _outOfScreen)
		{
			Destroy();
		}
	}

	public void SetPause(bool pause)
	{
		_pause = pause;
	}
}
