/*
 * Play state for the gold digger manager; its enter, exit and update hooks do nothing.
 */
using UnityEngine;

public class GameGoldDiggerStatePlay : GameGoldDiggerManager.GameState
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
