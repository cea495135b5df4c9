/*
 * Start state that hands straight off to the owner's StartPlaying as soon as it is entered.
 */
using UnityEngine;

public class GameGoldDiggerStateStart : GameGoldDiggerManager.GameState
{
	public override void OnEnterState()
	{
		_owner.StartPlaying();
	}
	
	public override void OnExitState()
	{
		
	}
		
	public override void Update()
	{
		
	}
}
