/*
 * Runs a test screen for an ad wrapper. Awake initializes the AdunionIns singleton before any
 * button can use it. OnGUI draws one full-width button per ad call, and Update tears the ads down
 * before quitting on Escape or Home. Full-screen ads are chosen by a placement string, banners by
 * one of the AdUnionBannerPos integers.
 */
using UnityEngine;

/// <summary>
/// Banner slot codes handed to ShowBannerAdCs; the names run through top, middle and bottom rows
/// for the values 0 to 8.
/// </summary>
public class AdUnionBannerPos {
    public const int POS_LEFT_TOP		= 0;
	public const int POS_MID_TOP		= 1;
	public const int POS_RIGHT_TOP		= 2;
	public const int POS_LEFT_MID		= 3;
	public const int POS_MID_MID		= 4;
	public const int POS_MID_RIGHT		= 5;
	public const int POS_LEFT_BOTTOM	= 6;
	public const int POS_MID_BOTTOM		= 7;
	public const int POS_RIGHT_BOTTOM	= 8;
}

public class AdunionEntry : MonoBehaviour {
    long mPreTime = 0;
	long mCurTime = 0;
	long mFps = 0;
	
    // Use this for initialization
    void Awake () {
		AdunionIns.Instance.InitAdunionInsCs();

    }
    void Start () {
    }

	void OnGUI()
	{
		// Each button is 80 pixels high and as wide as the screen, so they stack down the screen
		// in call order.
		if (GUILayout.Button("Show game start ad", GUILayout.Height(80), GUILayout.Width(Screen.width))) {
			AdunionIns.Instance.ShowFullScreenAdCs("gamestart");
		}

		if (GUILayout.Button("Show game pause ad", GUILayout.Height(80), GUILayout.Width(Screen.width))) {
			AdunionIns.Instance.ShowFullScreenAdCs("gamepause");
		}
		
		if (GUILayout.Button("Show game exit ad", GUILayout.Height(80), GUILayout.Width(Screen.width))) {
			AdunionIns.Instance.ShowFullScreenAdCs("gameexit");
		}

		
		if (GUILayout.Button("Show game gift", GUILayout.Height(80), GUILayout.Width(Screen.width))) {
			AdunionIns.Instance.ShowFullScreenAdCs("gamegift");
		}		
		
		if (GUILayout.Button("Show default", GUILayout.Height(80), GUILayout.Width(Screen.width))) {
			AdunionIns.Instance.ShowFullScreenAdCs("gamedefault");
		}		

		if (GUILayout.Button("Show banner ad", GUILayout.Height(80), GUILayout.Width(Screen.width))) {
			AdunionIns.Instance.ShowBannerAdCs(AdUnionBannerPos.POS_LEFT_BOTTOM);
		}

		GUILayout.Label("Aldenia adunion for unity.");
	}
	
	void Update()
	{
		// Either key triggers the same path: the ads are destroyed first, then the app is asked to
		// quit.
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
		{
			AdunionIns.Instance.DestroyAdsCs();
			Application.Quit();
		}
	}
}
