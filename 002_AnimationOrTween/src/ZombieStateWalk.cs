using UnityEngine;

/// <summary>
/// Walking state: the zombie's behaviour starts on entry and moves it every frame.
/// </summary>
public class ZombieStateWalk : ZombieController.ZombieControllerState
{
	public override void OnEnterState()
	{
		_owner.Behavior.StartMoving();
	}

	public override void Update()
	{
		_owner.Behavior.Move(Time.deltaTime);
	}
}
