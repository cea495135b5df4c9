/*
 * Game over state that freezes time on entry and shows the results unless the owner grants a
 * revive.
 */
using UnityEngine;

public class GameGoldDiggerStateGameOver : GameGoldDiggerManager.GameState
{
	public override void OnEnterState()
	{		
		Time.timeScale = 0;
        if (!_owner.TryRevive())
        {
            _owner.ShowResults();
        }
	}
	
	public override void OnExitState()
	{		
	}
		
	public override void Update()
	{
	}
}
