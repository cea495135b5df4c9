using UnityEngine;

/// <summary>
/// Burning zombie: stands burning for WarningTime, then runs at the hero at RunSpeed.
/// </summary>
public class ZombieBurningBehavior : ZombieBehavior
{
	public ZombieBurningInfo _burningInfo;

	public ZombieBurningInfo BurningInfo { get { return _burningInfo; } }

	public override void Move(float deltaTime)
	{
		_timer += deltaTime;
		if (_timer > BurningInfo.WarningTime)
		{
			Walk(BurningInfo.RunSpeed, deltaTime);
		}
	}
}
