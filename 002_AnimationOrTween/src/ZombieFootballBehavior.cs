using UnityEngine;

/// <summary>
/// Football zombie: waits StartThinkTime, turns to StartingAngle in TurnTime and then charges at
/// WalkSpeed.
/// </summary>
public class ZombieFootballBehavior : ZombieBehavior
{
	public ZombieFootballInfo _footBallInfo;

	public ZombieFootballInfo FootBallInfo { get { return _footBallInfo; } }

	public override void Move(float deltaTime)
	{
		ZombieFootballInfo info = FootBallInfo;
		_timer += deltaTime;

		if (_timer > info.StartThinkTime + info.TurnTime)
		{
			_heading = info.StartingAngle;
			Walk(info.WalkSpeed, deltaTime);
		}
		else if (_timer > info.StartThinkTime)
		{
			Turn(0f, info.StartingAngle, _timer - info.StartThinkTime, info.TurnTime);
		}
	}
}
