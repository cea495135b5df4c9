/*
 * Wraps a Java ad class through Unity's Android bridge, reached via a lazily created shared
 * instance. InitAdunionInsCs must run first, because every other method calls static Java methods
 * through mAdUnionCls, which stays null until that call.
 */
using UnityEngine;

/// <summary>
/// Adunioin ins.cs
/// 与Unity层交互类 
/// </summary>
public class AdunionIns
{
	
	private AndroidJavaClass mAdUnionCls;

	//单例实现  
	public AdunionIns() {}
	static private AdunionIns mInstrance = null;  
	static public AdunionIns Instance
	{  
		get
		{  
			if (mInstrance == null)  
			mInstrance = new AdunionIns(); 
			return mInstrance;
		}  
	}
		
	//调用native端的init方法  
	public void InitAdunionInsCs ()  
	{ 
        // The Java class handle is kept for later calls, while the activity and player handles
        // live only inside the using blocks and are disposed once init returns.
        mAdUnionCls = new AndroidJavaClass("com.letang.adunion.JoyAd4Unity");		
		using (AndroidJavaClass UnityPlayerCls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject AdUnityActivity = UnityPlayerCls.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				mAdUnionCls.CallStatic("InitAdunionUnity",AdUnityActivity);       
			}
		}
	}

	public void ShowFullScreenAdCs(string adpoint) {

		mAdUnionCls.CallStatic("ShowAd",adpoint);  
	}
	
	public void ShowBannerAdCs(int position) { 

		mAdUnionCls.CallStatic("ShowBannerAd",position);  
	}
	
	public void CloseBannerAdCs() { 

		mAdUnionCls.CallStatic("CloseBannerAd");  
	}
	
	public void DestroyAdsCs ()
	{ 

		mAdUnionCls.CallStatic("DestroyAds");  
	}
}
