using UnityEngine;

/// <summary>
/// Wanderer zombie: holds the wander settings the spawner copies from the level element.
/// </summary>
public class ZombieWandererBehavior : MonoBehaviour
{
	public ZombieWandererInfo _wandererInfo;

	public ZombieWandererInfo WandererInfo { get { return _wandererInfo ?? (_wandererInfo = new ZombieWandererInfo()); } }
}
