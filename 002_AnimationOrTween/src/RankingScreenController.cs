/*
 * Shows a ranking screen. 0.2 s after Start it displays the friend panels and hides the
 * achievements panel, and the two Active methods swap these panels and set a localized title.
 * Escape goes back one level in the screen flow, and destroying the screen unloads friend photos.
 */
using UnityEngine;
using System.Collections;

public class RankingScreenController : MonoBehaviour {
	#region Input
	public GameObject[] _friendPanel;
	public GameObject _achievementPanel;
	public UILabel _title;
	#endregion
	#region Main
	void Start () {
		StartCoroutine(InitRankingScreen ());
	}

	private IEnumerator InitRankingScreen(){
		yield return new WaitForSeconds(0.2f);
		ActiveFriendPanel();
	}
	
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)){
			Close();
		}
	}
	
	public void ActiveFriendPanel(){
		_title.text = LocaleManager.GetString("allTime");
		foreach(GameObject go in _friendPanel){
			go.SetActive(true);
		}
		_achievementPanel.SetActive(false);
	}
	
	public void ActiveAchievementPanel(){
		_title.text = LocaleManager.GetString("achievements");
		foreach(GameObject go in _friendPanel){
			go.SetActive(false);
		}
		_achievementPanel.SetActive(true);
	}
	
	void Close(){
		ScreenFlowRecorder.Instance.GoBackALevel();
	}
	void OnDestroy(){
		SocialManager.Instance.FacebookConnectionManager.UnloadPhotos();
	}

	void OnGUI(){
		
	}
	#endregion
}
