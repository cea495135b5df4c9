/*
 * Pause state for the gold digger manager; its enter, exit and update hooks are empty.
 */
using UnityEngine;

public class GameGoldDiggerStatePause : GameGoldDiggerManager.GameState
{
	public override void OnEnterState()
	{		
	}
	
	public override void OnExitState()
	{		
	}
		
	public override void Update()
	{
		
	}
}
