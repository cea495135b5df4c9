using UnityEngine;

/// <summary>
/// Football zombie: holds the charge settings the spawner copies from the level element.
/// </summary>
public class ZombieFootballBehavior : MonoBehaviour
{
	public ZombieFootballInfo _footBallInfo;

	public ZombieFootballInfo FootBallInfo { get { return _footBallInfo ?? (_footBallInfo = new ZombieFootballInfo()); } }
}
