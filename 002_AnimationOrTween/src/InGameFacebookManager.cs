/*
 * During a run, keeps the next friend whose score the player is chasing and shows them through
 * InGameFacebookUIHandler. Each frame, the live score (points plus distance, cut to int) is
 * compared with that friend's score. Passing them records a mission pass, plays a sound and
 * animates the friend out; the out sequence ends by calling LoadNextFriendToBeat to pick and show
 * the next friend. _transitioning blocks a second pass while the animation runs.
 */
using UnityEngine;

public class InGameFacebookManager : MonoBehaviour {	
	private FriendInfo _nextFriendToBeat;
	public InGameFacebookUIHandler _uiHandler;
	
	private bool _transitioning = false;
	
	/// <summary>
	/// With no current friend it loads one at once, which is how the first friend appears.
	/// </summary>
	public void GetNextFriendToBeat(){
		if(!_transitioning){
			if(_nextFriendToBeat != null){
				_transitioning = true;
				
				if(_nextFriendToBeat.IsPlayer){
					if(GameManager.Instance.Hero.Character.beatOwnSound != string.Empty)
						SoundController.Instance.PlaySFX(GameManager.Instance.Hero.Character.beatOwnSound);
				}else{
					if(GameManager.Instance.Hero.Character.beatFriendSound != string.Empty)
						SoundController.Instance.PlaySFX(GameManager.Instance.Hero.Character.beatFriendSound);
				}
				
				
				// The callback method is named as a string, so renaming LoadNextFriendToBeat
				// breaks this link.
				_uiHandler.BringOutFriend(this.gameObject,"LoadNextFriendToBeat");
			}else{
				LoadNextFriendToBeat();
			}
		}
	}
	
	private void LoadNextFriendToBeat(){
		_transitioning = false;
		if(SocialManager.Instance.FacebookConnectionManager.FriendsWithGame != null){
			// The passed friend's photo texture is destroyed before the reference is replaced.
			UnloadCurrentFriend();
			_nextFriendToBeat = SocialManager.Instance.FacebookConnectionManager.GetNextFriendToBeat( (int)(RewardTracker.Instance.TotalPoints + RewardTracker.Instance.DistanceRan) );			
		}
		
		// If no friend is returned, nothing is shown and Update stops checking.
		if(_nextFriendToBeat != null){				
			_uiHandler.SetFriend(_nextFriendToBeat);		
			_uiHandler.BringInFriend();
		}
	}	
	
	private void UnloadCurrentFriend(){
		if(_nextFriendToBeat != null &&_nextFriendToBeat.PhotoTexture != null){
			DestroyImmediate(_nextFriendToBeat.PhotoTexture);
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		int totalScore = (int)(RewardTracker.Instance.TotalPoints + RewardTracker.Instance.DistanceRan);
		// The check is strictly greater than, so tying a friend's score does not count as passing
		// them. A friend being animated out was already counted.
		if(_nextFriendToBeat != null && !_transitioning && totalScore > _nextFriendToBeat.Score){			
			MissionTracker.Instance.RegisterFriendPass();
			GetNextFriendToBeat();
		} 
	}
}
