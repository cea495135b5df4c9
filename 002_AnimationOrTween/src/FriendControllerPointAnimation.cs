/*
 * Shows one friend's score with a localized points suffix. Each frame it also checks whether the
 * friend's photo texture has arrived.
 */
using UnityEngine;

public class FriendControllerPointAnimation : MonoBehaviour 
{

	FriendInfo _info;

	public UILabel _pointLabel;
	public UITexture _friendPic;

	public FriendInfo Info 
	{
		get { return _info; }
		set { _info = value; }
	}

	public void Setup(FriendInfo info)
	{
		_info = info;

		// "#,##0" adds group separators and drops decimals, e.g. 12345 shows as "12,345" in an
		// English culture, followed by the localized "pts" text.
		_pointLabel.text = _info.Score.ToString("#,##0") + " " + LocaleManager.GetString("pts");

	}

	void Start () 
	{


	}
	
	void Update () 
	{
		// Setup must run before the first Update, because this reads _info; a photo that loads
		// later is picked up on the next frame.
		if (_info.PhotoTexture != null && _info.PhotoTexture != _friendPic.mainTexture)
        {
			_friendPic.mainTexture = _info.PhotoTexture;
		}
	}
}
