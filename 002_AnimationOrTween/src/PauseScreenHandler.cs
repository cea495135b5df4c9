/*
 * Drives the pause screen as a chain of tweens, where each tween's finish callback calls the next
 * step by method name on this object. BringInPause slides the panel in and then plays a rebound.
 * BringOutPause reverses the rebound, then the slide, then runs a countdown coroutine. The
 * countdown ticks a label each whole second, shows the localized go text, calls ResumeGame, and
 * one second later calls DismissPauseScreen. Callers set both delegates, and each is skipped when
 * null. Background music is lowered while paused and restored on exit or quit.
 */
using UnityEngine;
using System.Collections;

/*
	This class is responsible for controlling the pause menu.
	All the logic about the pause menu is here.
*/
public class PauseScreenHandler : MonoBehaviour {
	public System.Action ResumeGame{
		get{return _resumeGame;}
		set{_resumeGame = value;}
	}
	public System.Action DismissPauseScreen{
		get{return _dismissPauseScreen;}
		set{_dismissPauseScreen = value;}
	}
	System.Action _resumeGame;
	System.Action _dismissPauseScreen;
	
	#region Input
	public GameObject _allElements;
	public TweenColor _tweenColorShadow;
	public TweenPosition _tweenPos;
	public TweenPosition _tweenPosRebound;
	public UILabel _timerCountDownLabel;
	public TweenScale _labelScale;
	public float _countDownTime = 3;
	#endregion
	
	#region Main
	void Start () {
		
	}
	
	void Update () {
	}

	#endregion
	#region Animations
	/*
	 	This section is all about the parameters changes and animations.
	*/
	public void BringInPause(){
		SoundController.Instance.SetBGMVolume(0.2f);
		_labelScale.gameObject.SetActive(false);
		// Clears callbacks left by an earlier exit. Without this, the rebound would still fire
		// PositionTweenOutFinished when PositionTweenFinished plays it forward, and the screen
		// would start closing at once.
		_tweenColorShadow.callWhenFinished = string.Empty;
		_tweenPos.callWhenFinished = string.Empty;
		_tweenPosRebound.callWhenFinished = string.Empty;
		// Snaps the panel to the slide's start pose, because an earlier exit may have left it
		// elsewhere.
		_tweenPos.gameObject.transform.localPosition = _tweenPos.from;
		_tweenPos.eventReceiver = this.gameObject;
		_tweenPos.callWhenFinished = "PositionTweenFinished";
		_tweenPos.Play(true);
		_tweenColorShadow.Play(true);
	}
	
	public void BringOutPause(){
		SoundController.Instance.SetBGMVolume(1f);

		// Play(false) runs the tween backwards. The callback can be set afterwards because it
		// fires only when the tween ends.
		_tweenPosRebound.Play(false);
		_tweenPosRebound.eventReceiver = this.gameObject;
		_tweenPosRebound.callWhenFinished = "PositionTweenOutFinished";
		_tweenColorShadow.Play(false);
	}
	
	public void PositionTweenFinished(){
		_tweenPosRebound.Play(true);
	}
	
	public void PositionTweenOutFinished(){
		_tweenPos.Play(false);
		_tweenPos.eventReceiver = this.gameObject;
		_tweenPos.callWhenFinished = "PauseFullyOut";
	}
	public void PauseFullyOut(){
		StartCoroutine(SetOffTimmer());
	}
	
	IEnumerator SetOffTimmer(){
		_labelScale.gameObject.SetActive(true);
		// Real time ignores Time.timeScale, so the countdown still advances while game time is
		// scaled to zero. Each step uses the time elapsed since the previous loop pass.
		float previousFrameTime = Time.realtimeSinceStartup;
		float timmer = _countDownTime + 1; //plus one due the extra second we gonna display showing just the word GO
		_timerCountDownLabel.text = ((int)timmer).ToString();
		SoundController.Instance.ResetPitch("PauseCountdown");
		while (timmer > 0){
			var deltaTime = Time.realtimeSinceStartup - previousFrameTime;
			timmer -= deltaTime;
			int second = (int)timmer;
			// With _countDownTime 3 the label starts at 4. As timmer drops below 4, 3 and 2, this
			// branch shows 3, 2 and 1, each with a pop, a tilt and a tick. Below 1, second is 0,
			// so the else branch shows the go text once and leaves the loop. The go-text check
			// comes before int.Parse, which could not read that text.
			if (_timerCountDownLabel.text != LocaleManager.GetString("CountDownGo") 
				&& second > 0 
				&& second != int.Parse(_timerCountDownLabel.text)){
				_timerCountDownLabel.text = second.ToString();
				_labelScale.Reset();
				_labelScale.Play(true);
				_labelScale.gameObject.transform.rotation = Quaternion.identity;
				// Uses the int overload of Random.Range, so the tilt is -30 to 29 degrees,
				// converted to radians.
				_labelScale.gameObject.transform.RotateAround(_labelScale.gameObject.transform.forward,  Mathf.Deg2Rad*Random.Range(-30,30));
				SoundController.Instance.PlaySFX("PauseCountdown");
			}
			else if (second - 1 == -1 && _timerCountDownLabel.text != LocaleManager.GetString("CountDownGo")){ 
				SoundController.Instance.PlaySFX("PauseCountdown", 1.4f);
				_timerCountDownLabel.text = LocaleManager.GetString("CountDownGo");
				break;
			}
			previousFrameTime = Time.realtimeSinceStartup;
			yield return null;
		}
		if (_resumeGame != null){
			_resumeGame();
		}
		// Keeps the go text visible for one scaled second after resuming, before the screen is
		// dismissed.
		yield return new WaitForSeconds(1);
		if (_dismissPauseScreen != null){
			_dismissPauseScreen();
		}
	}
	#endregion	
	#region CallBacks from UI Interaction
	/*
	 All the Functions that responds to UI interactions are here.
	*/
	public void Resume(){
		BringOutPause();
	}
	
	public void Retry(){
	}
	
	/// <summary>
	/// Restores full music volume and dismisses the screen before leaving for the Main level.
	/// </summary>
	public void Quit(){
		SoundController.Instance.SetBGMVolume(1f);
		if (_dismissPauseScreen != null){
			_dismissPauseScreen();
		}
		GameManager.Instance.QuitGame();
		ScreenFlowRecorder.Instance.GoToLevel("Main");
	}
	#endregion
}
