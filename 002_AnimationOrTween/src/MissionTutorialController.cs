/*
 * Plays the mission-screen tutorial only while the first-visit flag is set. Half a second after
 * Start, it freezes time, clears and saves the flag, shows the tutorial objects and plays the
 * tween forward. StopMissionTutorial plays the tween back linearly. When the tween finishes,
 * FinishMissionTutorial restores time and hides the objects.
 */
using UnityEngine;
using System.Collections;

public class MissionTutorialController : MonoBehaviour
{
	public GameObject[] _missionTutorialObjects;
	public TweenPosition _missionTutorialTween;


	void Start ()
	{
		if (PlayerSaveUtil.Instance.FirstMissionScreen) {
			StartCoroutine(PlayMissionTutorial());	
		}
	}
	
	public IEnumerator PlayMissionTutorial ()
	{
		yield return new WaitForSeconds (0.5f);
		Time.timeScale = 0;
		PlayerSaveUtil.Instance.FirstMissionScreen = false;
		PlayerSaveUtil.Instance.Save ();

		foreach (GameObject obj in _missionTutorialObjects) {
			obj.SetActive (true);
		}
		_missionTutorialTween.Play (true);
	}

	public void StopMissionTutorial(){
		_missionTutorialTween.eventReceiver = gameObject;
		_missionTutorialTween.callWhenFinished = "FinishMissionTutorial";
		_missionTutorialTween.method = UITweener.Method.Linear;
		_missionTutorialTween.Play (false);
	}
	public void FinishMissionTutorial(){

		Time.timeScale = 1;
		foreach (GameObject obj in _missionTutorialObjects) {
			obj.SetActive (false);
		}
	}
}
