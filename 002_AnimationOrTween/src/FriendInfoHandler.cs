/*
 * Drives one friend row in a list. SetupContainer writes the name and the score with a localized
 * points suffix, tinting both for the player, and Update shows the profile picture once its
 * texture is present on the FriendInfo.
 */
using UnityEngine;

public class FriendInfoHandler: MonoBehaviour {
	
	public UISprite _background;
	public UITexture _profilePic;
	public UILabel _name;
	public UILabel _points;
	public FriendInfo _friendInfo;
	public UIAnchor _anchor;
	
	public UISprite Background{
		get { return _background; }
		set { _background = value; }
	}
	
	public UITexture ProfilePic{
		get { return _profilePic; }
		set { _profilePic = value; }
	}
	
	public UILabel Name{
		get { return _name; }
		set { _name = value; }
	}
	
	public UILabel Points{
		get { return _points; }
		set { _points = value; }
	}
	
	public FriendInfo FriendInfo{
		get { return _friendInfo; }
		set { _friendInfo = value; }
	}
	
	public UIAnchor Anchor{
		get { return _anchor; }
		set { _anchor = value; }
	}
	
	/// <summary>
	/// Set once the photo is assigned so later frames skip the work; a texture replaced after that
	/// is not picked up.
	/// </summary>
	private bool _photoUpdated;
	
	public void SetupContainer(Color PlayerColor){
		// Requires _friendInfo to be set before this is called.
		_points.text = _friendInfo.Score.ToString() + LocaleManager.GetString("pts");
		_name.text = _friendInfo.Name;
		
		if(_friendInfo.IsPlayer){			
			_points.color = PlayerColor;
			_name.color = PlayerColor;
		}
	}
	
	public void Update(){
		if(!_photoUpdated && _friendInfo.PhotoTexture != null){
			_photoUpdated = true;
			_profilePic.mainTexture = _friendInfo.PhotoTexture ;
		}
	}
}
