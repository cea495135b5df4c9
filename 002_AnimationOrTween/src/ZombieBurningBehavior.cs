using UnityEngine;

/// <summary>
/// Burning zombie: holds the run settings the spawner copies from the level element.
/// </summary>
public class ZombieBurningBehavior : MonoBehaviour
{
	public ZombieBurningInfo _burningInfo;

	public ZombieBurningInfo BurningInfo { get { return _burningInfo ?? (_burningInfo = new ZombieBurningInfo()); } }
}
