using UnityEngine;

/// <summary>
/// Wanderer zombie: thinks for ThinkTime, turns by a random angle within the rotation range (either
/// way) in TurnTime, walks at a random speed for a random time, and thinks again. It starts facing
/// the hero give or take StartingAngleVariation.
/// </summary>
public class ZombieWandererBehavior : ZombieBehavior
{
	public ZombieWandererInfo _wandererInfo;

	public ZombieWandererInfo WandererInfo { get { return _wandererInfo; } }

	float _turnFrom;
	float _turnTo;
	float _walkSpeed;
	float _walkDuration;

	public override void StartMoving()
	{
		base.StartMoving();
		_heading = Random.Range(-WandererInfo.StartingAngleVariation, WandererInfo.StartingAngleVariation);
		_turnFrom = _turnTo = _heading;
		_walkDuration = 0f;
	}

	/// <summary>
	/// One cycle is think, turn, walk; _timer runs over the whole cycle.
	/// </summary>
	public override void Move(float deltaTime)
	{
		ZombieWandererInfo info = WandererInfo;
		_timer += deltaTime;

		if (_timer > info.ThinkTime + info.TurnTime + _walkDuration)
		{
			_timer = 0f;
			_turnFrom = _heading;
			_turnTo = _heading + Random.Range(info.MinRotationAngle, info.MaxRotationAngle) * (Random.Range(0, 2) == 0 ? -1f : 1f);
			_walkSpeed = Random.Range(info.MinWalkSpeed, info.MaxWalkSpeed);
			_walkDuration = Random.Range(info.MinWalkDuration, info.MaxWalkDuration);
		}
		else if (_timer > info.ThinkTime + info.TurnTime)
		{
			Walk(_walkSpeed, deltaTime);
		}
		else if (_timer > info.ThinkTime)
		{
			Turn(_turnFrom, _turnTo, _timer - info.ThinkTime, info.TurnTime);
		}
	}
}
