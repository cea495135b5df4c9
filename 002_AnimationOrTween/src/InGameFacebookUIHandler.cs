/*
 * Shows the friend being chased during a run. SetFriend puts a default texture and the friend's
 * score on screen, tween sequences slide the panel in and out, and Update swaps in the real photo
 * once the FriendInfo holds it.
 */
using UnityEngine;

public class InGameFacebookUIHandler : MonoBehaviour {
	public UISprite _photoFrame;
	public UITexture _photoTexture;
	public UILabel _friendScore;
	
	public TweenSequencer _inSequence;
	public TweenSequencer _outSequence;
	
	private FriendInfo _currentFriend;
	
	public Texture2D _defaultTexture;
	
	// Use this for initialization
	void Start () {	
		
	}	
	
	public void BringInFriend(){
		_inSequence.PlaySequence();
	}
	
	public void BringOutFriend(GameObject targetToCallWhenFinished, string functionToCallWhenFinished){
		_outSequence.PlaySequence(targetToCallWhenFinished, functionToCallWhenFinished);
	}
	
	public void BringOutInGameFriendFinished(){
		
	}
	
	private bool _photoUpdated;
	
	public void SetFriend(FriendInfo friend){
		_currentFriend = friend;
		// Cleared for each new friend so Update swaps that friend's photo in; until the photo
		// arrives, the default texture stays.
		_photoUpdated = false;
		_photoTexture.mainTexture = _defaultTexture;
		_friendScore.text = _currentFriend.Score.ToString() + LocaleManager.GetString("pts");
	}
	
	// Update is called once per frame
	void Update () {
		if(_currentFriend != null && _currentFriend.PhotoTexture != null && !_photoUpdated){	
			_photoUpdated = true;
			_photoTexture.mainTexture = _currentFriend.PhotoTexture;
		}
	}
}
