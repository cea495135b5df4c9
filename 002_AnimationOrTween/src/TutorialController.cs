/*
 * Runs the in-game tutorial for the current session. GameStarted waits 3 seconds. In the first
 * session it shows movement hints that tween back and forth until the player holds input, and
 * Update later hides them and starts the combo tutorial. In the second session it shows consume
 * hints until a HeadStart power-up is used. Otherwise the object deactivates itself.
 * StopComboTutorial reverses the combo popup, and FinishComboTutorial resumes the game.
 */
using UnityEngine;
using System.Collections;

public class TutorialController : MonoBehaviour
{
	public GameObject[] _movementTutorialObjects;
	public GameObject[] _consumeTutorialObjects;
	public GameObject[] _mechanicTutorialObjects;
	
	public TweenPosition _movementTween;
	public TweenPosition _consumeTween;
	public TweenPosition _mechanicPopUp;

	private bool _playerMoved = false;
	private bool _playerConsumed = false;

	public float _timeToPlayTutorial = 3.0f;
	/// <summary>
	/// Shared by both repeat methods: each finished tween flips it and replays the tween the other
	/// way, which makes a ping-pong loop.
	/// </summary>
	private bool _playingForward = true;

	void Start ()
	{
	}

	public IEnumerator GameStarted ()
	{
		yield return new WaitForSeconds (3);
		
		if (PlayerSaveUtil.Instance.FirstGameSession) {
			InputManager.Instance.EventInputHold += PlayerMoved;
			
			foreach (GameObject obj in _movementTutorialObjects) {
				obj.SetActive (true);
			}
			_movementTween.eventReceiver = gameObject;
			_movementTween.callWhenFinished = "RepeatMovement";
			_movementTween.Play (_playingForward);
			
		} else if (PlayerSaveUtil.Instance.SecondGameSession) {

			PowerUpManager.Instance.PowerUpActivated += PlayerConsumed;
		
			foreach (GameObject obj in _consumeTutorialObjects) {
				obj.SetActive (true);
			}
			_consumeTween.eventReceiver = gameObject;
			_consumeTween.callWhenFinished = "RepeatConsume";
			_consumeTween.Play (_playingForward);
		} else {
			gameObject.SetActive (false);
		} 

	}


	public void PlayerMoved (Vector3 movement)
	{
		// Unsubscribes on the first hold, so only the first movement counts.
		InputManager.Instance.EventInputHold -= PlayerMoved;
		_playerMoved = true;
	}
	
	public void PlayerConsumed (BoostWalletInfo.BoostType type)
	{
		// Other boost types are ignored, and the handler stays subscribed until a HeadStart is
		// used.
		if (type == BoostWalletInfo.BoostType.HeadStart) {
			PowerUpManager.Instance.PowerUpActivated -= PlayerConsumed;
			PlayerSaveUtil.Instance.SecondGameSession = false;
			gameObject.SetActive (false);
		}
	}

	public void RepeatMovement ()
	{
		_playingForward = !_playingForward;
		_movementTween.Play (_playingForward);
	}
	
	public void RepeatConsume ()
	{
		_playingForward = !_playingForward;
		_consumeTween.Play (_playingForward);
	}

	public IEnumerator PlayComboTutorial ()
	{
		yield return new WaitForSeconds (3);
		// When the hero has died during the 3-second wait, nothing is shown and the game is not
		// paused.
		if (GameManager.Instance.Hero.Dead) {
			yield return false;
		} else {
			GameManager.Instance.TutorialPauseGame ();
			
			foreach (GameObject obj in _mechanicTutorialObjects) {
				obj.SetActive (true);
			}

			_mechanicPopUp.Play (true);
		}

		
	}

	/// <summary>
	/// FinishComboTutorial is registered as the finish callback before the popup plays backward, so
	/// the game resumes only after the popup has closed.
	/// </summary>
	public void StopComboTutorial(){
		_mechanicPopUp.eventReceiver = gameObject;
		_mechanicPopUp.callWhenFinished = "FinishComboTutorial";
		_mechanicPopUp.method = UITweener.Method.Linear;
		_mechanicPopUp.Play (false);
	}

	public void FinishComboTutorial(){

		GameManager.Instance.ResumeGame ();
		
		foreach (GameObject obj in _mechanicTutorialObjects) {
			obj.SetActive (false);
		}
	}

	void Update(){
		// After the first move, the movement hints stay for _timeToPlayTutorial seconds (3 by
		// default). Clearing FirstGameSession makes this condition false on the next frame, so the
		// combo tutorial starts only once.
		if (PlayerSaveUtil.Instance.FirstGameSession && _playerMoved) {
			_timeToPlayTutorial -= Time.deltaTime;
			if(_timeToPlayTutorial < 0){
				foreach (GameObject obj in _movementTutorialObjects) {
					obj.SetActive (false);
				}
				PlayerSaveUtil.Instance.FirstGameSession = false;
				StartCoroutine(PlayComboTutorial());
			}

		}
	}
}
