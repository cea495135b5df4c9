using UnityEngine;

/// <summary>
/// Pooled zombie: runs its own state machine (ZombieStateNone while idle, ZombieStateWalk while its
/// behaviour moves it), stops while paused and returns to the pool once the road carries it behind
/// the camera. Its DestructableObjectBehavior kills it: the kill is counted for points, missions
/// and the combo bar, its points pop, and it goes back to the pool.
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
	float _outOfScreen = -30f;
	/// <summary>
	/// How much of the combo bar a kill fills.
	/// </summary>
	float _comboIncrease = 0.5f;

	Animation _animations;
	ZombieBehavior _behavior;
	DestructableObjectBehavior _destructable;
	Fsm<ZombieController> _fsm;
	ZombieStateNone _stateNone;
	ZombieStateWalk _stateWalk;
	bool _pause;

	public string CategoryTag { get { return _categoryTag; } }
	public Animation Animations { get { return _animations; } }
	public ZombieBehavior Behavior { get { return _behavior; } }

	void Awake()
	{
		_animations = GetComponentInChildren<Animation>();
		_behavior = GetComponent<ZombieBehavior>();
		_destructable = GetComponent<DestructableObjectBehavior>();
		_destructable.AddEventNotifyDeath(Die);

		_stateNone = new ZombieStateNone();
		_stateWalk = new ZombieStateWalk();
		_fsm = new Fsm<ZombieController>(this, new Fsm<ZombieController>.StateBase[] { _stateNone, _stateWalk }, _stateNone);
	}

	/// <summary>
	/// The spawner activates the zombie again once it has copied the level element's values, so
	/// the walk that starts here reads them.
	/// </summary>
	public override void OnActivate()
	{
		_destructable.Reset();
		_fsm.SetState(_behavior != null ? (Fsm<ZombieController>.StateBase)_stateWalk : _stateNone);
	}

	public override void OnDestroy()
	{
		if (_fsm != null)
		{
			_fsm.SetState(_stateNone);
		}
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

	void Die()
	{
		int points = RewardTracker.Instance.AddBodyCount(RewardTracker.Instance.DistanceRan, transform.position.x, _destructable.Points);
		MissionTracker.Instance.RegisterKill(gameObject);

		PointPop pop = GameUIManager.Instance.PointPopManager.CreatePointPop(gameObject);
		if (pop != null)
		{
			pop.Pop(gameObject, points.ToString());
		}
		GameUIManager.Instance.HUDPanel.ComboBarHandler.IncreaseComboBar(_comboIncrease);

		Destroy();
	}
}
