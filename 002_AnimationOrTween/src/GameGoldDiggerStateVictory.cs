/*
 * Victory state that waits the owner's VictoryGameOverTime in scaled seconds, then ends the
 * session.
 */
using UnityEngine;

public class GameGoldDiggerStateVictory : GameGoldDiggerManager.GameState
{
    private float _totalTime;
    private float _timer;
   
	public override void OnEnterState()
	{		
        _totalTime = _owner.VictoryGameOverTime;
        _timer = 0;
    }
	
	public override void OnExitState()
	{		
	}
		
	public override void Update()
	{
	    // FinishSession is called on every frame once the wait has elapsed, and on the very first
	    // frame if the time is zero or less.
	    if (!(_timer < _totalTime)) {
	        _owner.FinishSession();
	    }
        else
        {
            _timer += Time.deltaTime;
        }
	}
}
