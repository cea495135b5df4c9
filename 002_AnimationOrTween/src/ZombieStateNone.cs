/*
 * Idle zombie state: entering resets its timer and stops the owner's animations, while exit and
 * update do nothing.
 */
using UnityEngine;

public class ZombieStateNone : ZombieController.ZombieControllerState
{
	private float _totalTimer;
	private float _timer;

	public ZombieStateNone()
	{
	}
	
	public override void OnEnterState()
	{
		_timer = 0.0f;
		_owner.Animations.Stop();
	}
	
	public override void OnExitState()
	{
	}
	
	public override void Update ()
	{
	}
}
