/*
 * Holds the main screen's panels and banners and routes the player to other scenes. On Start it
 * asks the special-offer banner to check for an offer and asks AdsManager to schedule
 * notifications. Each navigation method passes a scene name to ScreenFlowRecorder.GoToLevel. The
 * gold digger is released before its scene loads, and the friends screen logs a leaderboard view
 * before it opens.
 */
using UnityEngine;

public class MainScreenHandler : MonoBehaviour
{
    public UIPanel _tapToStartPanel;
    public UIPanel _panelTopArea;
	
	public SpecialOfferBannerController _specialOfferBanner;
	public GoldDiggerBannerController _goldDiggerBanner;
	
	/// <summary>
	/// These read-only accessors return the inspector-assigned fields. Nothing in this class
	/// reassigns those fields after load.
	/// </summary>
	public UIPanel TapToStartPanel{get{return _tapToStartPanel;}}
	public UIPanel PanelTopArea{get{return _panelTopArea;}}
    public SpecialOfferBannerController SpecialOfferBanner { get{return _specialOfferBanner;} }
	public GoldDiggerBannerController GoldDiggerBanner{get{return _goldDiggerBanner;}}
	
    private void Start()
    {
        _specialOfferBanner.CheckForSpecialOffer();
		
		AdsManager.Instance.ScheaduleNotifications();
    }

	private void Update()
    {
    }

    private void TapToStart()
    {
        GameManager.Instance.StartGame();
    }

	public void GoToGoldDigger()
	{
		GoldDiggerManager.Instance.ReleaseGoldDigger();
		
		ScreenFlowRecorder.Instance.GoToLevel("GoldDigger");	
	}
	
    private void OpenFriendsScreen()
    {
        AnaliticsManager.Instance.RegisterLeaderboardViewd();
        ScreenFlowRecorder.Instance.GoToLevel("FriendsScene");
    }

    private void OpenShopScreen()
    {
        ScreenFlowRecorder.Instance.GoToLevel("StoreScene");
    }

    private void OpenHeroesScreen()
    {
        ScreenFlowRecorder.Instance.GoToLevel("HeroesScene");
    }

    private void OpenSettingsScreen()
    {
        ScreenFlowRecorder.Instance.GoToLevel("SettingsScene");
    }

    private void OpenMissionsScreen()
    {
        ScreenFlowRecorder.Instance.GoToLevel("CompleteMissionsScene");
    }
}
