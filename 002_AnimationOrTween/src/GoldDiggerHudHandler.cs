/*
 * Refreshes the gold digger HUD labels when the whole seconds left or the coin count changes, and
 * pulses the coin icon on each coin change.
 */
using UnityEngine;


public class GoldDiggerHudHandler : MonoBehaviour
{

    public PauseScreenHandler _pauseScreen;
    public HUDLabelsHandler _labelsHandler;
	public TweenScale _coinTween;
    private int _currentTime;
    private int _currentCoins;

	public void PauseGame()
	{	
        GameGoldDiggerManager.Instance.PauseGame();
        _pauseScreen.BringInPause();
	}
    
    // Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
	{
        // Truncated to whole seconds, so 59.6 left gives 59 and the labels refresh about once per
        // second.
        int time = (int)(GameGoldDiggerSessionTracker.Instance.MatchTotalTime - GameGoldDiggerSessionTracker.Instance.Timer);
	    
		// Compared before _currentCoins is updated below; moving this check after that update
		// would stop the pulse.
		if (_currentCoins != GameGoldDiggerSessionTracker.Instance.CoinQuantity) {
			_coinTween.Reset();
			_coinTween.Play(forward: true);
		}

        if (_currentTime != time || _currentCoins != GameGoldDiggerSessionTracker.Instance.CoinQuantity) 
		{
            _currentTime = time;

        	_currentCoins = GameGoldDiggerSessionTracker.Instance.CoinQuantity;
            
            _labelsHandler.UpdateLabels();
        }
	}
}
