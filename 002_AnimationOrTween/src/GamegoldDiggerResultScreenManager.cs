/*
 * Fills the gold digger result labels from the session tracker and slides the panel in with a
 * two-step tween, saving the total prize back to the tracker.
 */
using UnityEngine;

public class GamegoldDiggerResultScreenManager : MonoBehaviour
{
	public UILabel _collected = null;
	public UILabel _killBonus = null;
	public UILabel _timeBonus = null;
	public UILabel _total = null;
    public  TweenPosition _tweenPos;
    public TweenPosition _tweenPosRebound;
	public float _timeBonusMultiplier = 10f;
    
    private void SetupLabels()
    {
        int collected = GameGoldDiggerSessionTracker.Instance.CoinQuantity;
        int killBonus = 0;
        // Remaining time is cut to whole seconds before multiplying. Example: 60 total and 42.7
        // elapsed leaves 17.3, so 17 times 10 gives 170.
        int timeBonus = (int)(GameGoldDiggerSessionTracker.Instance.MatchTotalTime - GameGoldDiggerSessionTracker.Instance.Timer)*(int)_timeBonusMultiplier;
        _collected.text = collected.ToString();
        _timeBonus.text = timeBonus.ToString();
        _total.text= (collected + killBonus + timeBonus).ToString();
        
        GameGoldDiggerSessionTracker.Instance.CoinTotalPrize = collected + killBonus + timeBonus;
    }
    
    public void BringInResult()
    {
        SetupLabels();
        
        
        // The rebound tween is left with no finish callback; the main tween's callback is set
        // again below after it is snapped back to its start.
        _tweenPos.callWhenFinished = string.Empty;
        _tweenPosRebound.callWhenFinished = string.Empty;
        _tweenPos.gameObject.transform.localPosition = _tweenPos.from;
        
        //starting new tween
        _tweenPos.eventReceiver = this.gameObject;
        // This method is called by name on eventReceiver when the slide ends, so renaming
        // PositionTweenFinished breaks the rebound chain.
        _tweenPos.callWhenFinished = "PositionTweenFinished";
        _tweenPos.Reset();
        _tweenPos.Play(forward: true);

    }

    public void PositionTweenFinished()
    {
        this._tweenPosRebound.Play(forward: true);
    }
    
    public void BackToMainScreen()
    {
        ScreenFlowRecorder.Instance.GoToLevel("Main");
    }

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
