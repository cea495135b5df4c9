/*
 * Keeps the player's saved progress and settings in one lazily created component that survives
 * scene loads, and copies them to and from PlayerPrefs. The Instance getter builds the object,
 * creates the wallet, runs Load and then loads the XP table. Load fills the private fields from
 * PlayerPrefs, using a default for each key, and asks the wallet, daily rewards and special offers
 * to load their own data. Save writes the same fields back and runs on scene load, on destroy and
 * on quit. Missions, suggestions and achievements are stored as '&'-joined strings, and a
 * coroutine fetches a server time and passes it to the daily-reward manager.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using UnityEngine;
using System.Security.AccessControl;
using System.Security.Principal;

public class PlayerSaveUtil : MonoBehaviour
{
	#region TAGS
	/// <summary>
	/// PlayerPrefs keys. Most are used as they are; the sponsor, special-offer and daily-reward
	/// tags are prefixes with an id or type name appended, so each item gets its own key.
	/// </summary>
	public const string SAVE_TAG_HIGH_SCORE = "PlayerHighScore";
	
	public const string SAVE_TAG_WALLET_CURRENCY = "PlayerWalletCurrency";
	
	public const string SAVE_TAG_SPONSOR = "Sponsor";
	public const string SAVE_TAG_UNLOCKED_SPONSOR_REVIVE = "UnlockedSponsorRevive";
	
	public const string SAVE_TAG_PLAYER_XP = "PlayerXp";
	
	
	public const string SAVE_TAG_PLAYER_CURRENT_MISSIONS = "PlayerCurrentMissions";
	public const string SAVE_TAG_PLAYER_COMPLETED_MISSIONS = "PlayerCompletedMissions";
	public const string SAVE_TAG_PLAYER_EVER_CONNECTED_TO_FACE = "PlayerEverConnectedToFace";
	
	public const string SAVE_TAG_WALLET_BOOST_DOUBLE_COINS = "PlayerWalletDoubleCoins";
	public const string SAVE_TAG_WALLET_BOOST_DOUBLE_DAMAGE = "PlayerWalletDoubleDamage";
	public const string SAVE_TAG_WALLET_BOOST_DOUBLE_POINTS = "PlayerWalletDoublePoints";
	public const string SAVE_TAG_WALLET_BOOST_HEAD_START = "PlayerWalletHeadStart";
	public const string SAVE_TAG_WALLET_BOOST_SUPER_HEAD_START = "PlayerWalletSuperHeadStart";
	
	public const string SAVE_TAG_WALLET_BOOST_REVIVE = "PlayerWalletRevive";
	
	public const string SAVE_TAG_WALLET_VEHICLE_MECHA = "PlayerWalletVehicleMecha";
	public const string SAVE_TAG_WALLET_VEHICLE_LAWN_MOWER = "PlayerWalletVehicleLawnMower";
	//PRO
	public const string SAVE_TAG_WALLET_VEHICLE_EMPOWERED_MECHA = "PlayerWalletVehicleEmpoweredMecha";
	public const string SAVE_TAG_WALLET_VEHICLE_EMPOWERED_LAWN_MOWER = "PlayerWalletVehicleEmpoweredLawnMower";
	public const string SAVE_TAG_WALLET_VEHICLE_DOUBLE_POINTS_MECHA = "PlayerWalletVehicleDoublePointsMecha";
	public const string SAVE_TAG_WALLET_VEHICLE_DOUBLE_POINTS_LAWN_MOWER = "PlayerWalletVehicleDoublePointsLawnMower";
	//PRO

	public const string SAVE_TAG_PLAYER_BEST_RECORD = "PlayerBestRecord";
	public const string SAVE_TAG_TOTAL_TIME_USE_OF_APP = "TotalTimeOfAppUsage";
	public const string SAVE_TAG_SPECIAL_OFFER_TIME = "SpecialOfferTime";
	public const string SAVE_TAG_DAILY_REWARD_TIME = "DailyRewardTime";
	public const string SAVE_TAG_FURTHEST_DAILY = "FurthestDaily";
	public const string SAVE_TAG_FIRST_GAME_SESSION = "FirstGameSession";
	public const string SAVE_TAG_SECOND_GAME_SESSION = "SecondGameSession";
	public const string SAVE_TAG_NUMBEROF_GAME_SESSION = "NumberOfGameSession";
	public const string SAVE_TAG_FIRST_MISSION_SESSION = "FirstMissionScreen";
	public const string SAVE_TAG_RATED_US = "RatedUs";
	public const string SAVE_TAG_EVER_USED_REVIVE = "EverUsedRevive";
	public const string SAVE_TAG_EVER_ENTERED_HEROSCREEN = "EverEnteredHeroScreen";
	public const string SAVE_TAG_EVER_ENTERED_SHOP = "EverEnteredShop";
	public const string SAVE_TAG_ADS_REVIVE = "AdsRevive";
	
	public const string SAVE_TAG_PLAYER_NO_ADS_BOOST = "PlayerNoAdsBoost";
	
	public  const string SAVE_TAG_GOLD_DIGGER_TIME= "GoldDiggerTime";
	
	public const string SAVE_TAG_PLAYER_SELECTED_HERO = "PlayerSelectedHero";
	public const string SAVE_TAG_HERO_LEVEL = "HeroLevel";
	

	public const string SAVE_TAG_MUSIC_ON = "MusicOn";
	public const string SAVE_TAG_SFX_ON = "SFXOn";
	public const string SAVE_TAG_SUGGESTIONS = "PlayerSuggestions";
	public const string SAVE_TAG_ACHIEVEMENTS = "PlayerAchievements";
	
	public const string SAVE_TAG_NOTIFICATION_1 = "Notification1";
	public const string SAVE_TAG_NOTIFICATION_2 = "Notification2";
	public const string SAVE_TAG_NOTIFICATION_3 = "Notification3";
	public const string SAVE_TAG_REWARD_NOTIFICATION = "RewardNotification";
	public const string SAVE_TAG_FIRST_ACCESS_TIME = "FirstAcessTime";
	#endregion

	#region DEFAULTS
	/// <summary>
	/// Starting values; none of them is read inside this class.
	/// </summary>
	public const int DEFAULT_WALLET_CURRENCY = 100;
	public const int DEFAULT_WALLET_DOUBLE_COINS = 0;
	public const int DEFAULT_WALLET_DOUBLE_POINTS = 0;
	public const int DEFAULT_WALLET_DOUBLE_DAMAGE = 1;
	public const int DEFAULT_WALLET_HEAD_START = 1;
	public const int DEFAULT_WALLET_SUPER_HEAD_START = 0;
	public const int DEFAULT_WALLET_REVIVE = 1;
	public const HeroWalletInfo.HeroType DEFAULT_OWNED_HERO = HeroWalletInfo.HeroType.Girl;
	#endregion

	/// <summary>
	/// The single shared instance, created on first access to Instance.
	/// </summary>
	private static PlayerSaveUtil _instance;
	private static GameObject container;
	
	#region Propriety Members
	private PlayerWallet _wallet;
	public PlayerWallet Wallet 
	{ 
		get { return _wallet; } 
		set { _wallet = value; }
	}
	
	private string _playerCurrentMissions = string.Empty;
	public string PlayerCurrentMissions 
	{
		get {
	        return _playerCurrentMissions;
	    }
	    set {
	        _playerCurrentMissions = value;
	    }
	}
	
	private string _playerCompletedMissions = string.Empty;
	public string PlayerCompletedMissions 
	{
		get {
	        return _playerCompletedMissions;
	    }
	    set {
	        _playerCompletedMissions = value;
	    }
	}
	
	/// <summary>
	/// Running total of app use in minutes, built up by Save.
	/// </summary>
	private float _totalAppUseTime;
	/// <summary>
	/// Value of Time.realtimeSinceStartup, in seconds, at the last Save. It starts at 0, so the
	/// first Save counts from app start.
	/// </summary>
	private float _appUseTimeSaved;
	public float TotalAppUseTime 
	{
		get {
	        return _totalAppUseTime;
	    }
	    set {
	        _totalAppUseTime = value;
	    }
	}
	
	
	private int _selectedHero;
	public int SelectedHero 
	{
		get{return _selectedHero;}
		set{_selectedHero = value;}
	}
	
	private int _furthestDaily;
	public int FurthestDaily
	{
		get{return _furthestDaily;}
		set{_furthestDaily = value;}
	}
	
	private int _playerBestRecord;
	public int PlayerBestRecord
	{
		get{return _playerBestRecord;}
		set{_playerBestRecord = value;}
	}
	
	private bool _unlockedSponsorRevive;
	public bool UnlockedSponsorRevive
	{
		get{return _unlockedSponsorRevive;}
		set{_unlockedSponsorRevive = value;}
	}
	
	
	private bool _playerEverConnectedToFace;
	public bool PlayerEverConnectedToFace
	{
		get{return _playerEverConnectedToFace;}
		set{_playerEverConnectedToFace = value;}
	}
	
	private bool _firstGameSession;
	public bool FirstGameSession
	{
		get{return _firstGameSession;}
		set{_firstGameSession = value;}
	}
	
	private bool _secondGameSession;
	public bool SecondGameSession
	{
		get{return _secondGameSession;}
		set{_secondGameSession = value;}
	}
	
	
	private DateTime _goldDiggerTimmer;
	public DateTime GoldDiggerTimmer
	{
		get{return _goldDiggerTimmer;}
		set{_goldDiggerTimmer = value;}
	}
	
	private int _numberOfGameSession;
	public int NumberOfGameSession
	{
		get{return _numberOfGameSession;}
		set{_numberOfGameSession = value;}
	}
	
	private bool _firstMissionScreen;
	public bool FirstMissionScreen
	{
		get{return _firstMissionScreen;}
		set{_firstMissionScreen = value;}
	}
	
	private bool _grantedAdRevive;
	public bool GrantedAdRevive
	{
		get{return _grantedAdRevive;}
		set{_grantedAdRevive = value;}
	}
	
	private bool _noAdsBoost;
	public bool NoAdsBoost
	{
		get{return _noAdsBoost;}
		set{_noAdsBoost = value;}
	}
	
	private bool _ratedUs;
	public bool RatedUs
	{
		get{return _ratedUs;}
		set{_ratedUs = value;}
	}
	
	private bool _everUsedRevive;
	public bool EverUsedRevive
	{
		get{return _everUsedRevive;}
		set{_everUsedRevive = value;}
	}
	
	private bool _everEnteredHeroScreen;
	public bool EverEnteredHeroScreen
	{
		get{return _everEnteredHeroScreen;}
		set{_everEnteredHeroScreen = value;}
	}
	
	private bool _everEnteredShop;
	public bool EverEnteredShop
	{
		get{return _everEnteredShop;}
		set{_everEnteredShop = value;}
	}
	
	private int _playerXp;
	public int PlayerXp
	{
		get{return _playerXp;}
		set{_playerXp = value;}
	}

	private XPTable _xpTable;
	public XPTable XpTable
	{
		get{return _xpTable;}
		set{_xpTable = value;}
	}
	
	/// <summary>
	/// Filled by Load from every HeroUpgradeGroup asset under Resources/HeroUpgradeInfos; it stays
	/// null until Load has run.
	/// </summary>
	private HeroUpgradeGroup[] _heroUpgrades;
	public HeroUpgradeGroup[] HeroUpgrades
	{
		get{return _heroUpgrades;}
	}
	
	private bool _musicOn;
	public bool MusicOn
	{
		get{return _musicOn;}
		set{_musicOn = value;}
	}
	
	private bool _sfxOn;
	public bool SFXOn
	{
		get{return _sfxOn;}
		set{_sfxOn = value;}
	}
	
	private int _notification1;
	public int Notification1
	{
		get{return _notification1;}
		set{_notification1 = value;}
	}
	
	private int _notification2;
	public int Notification2
	{
		get{return _notification2;}
		set{_notification2 = value;}
	}
	
	private int _notification3;
	public int Notification3
	{
		get{return _notification3;}
		set{_notification3 = value;}
	}
	
	private int _rewardNotification;
	public int RewardNotification
	{
		get{return _rewardNotification;}
		set{_rewardNotification = value;}
	}
	
	private string _firstAccessTime = string.Empty;
	public string FirstAccessTime
	{
		get{return _firstAccessTime;}
		set{_firstAccessTime = value;}
	}

	#endregion

	public PlayerSaveUtil()
	{
	}
	
	/// <summary>
	/// Creates the singleton on first use: a new GameObject gets this component and is kept across
	/// scene loads by DontDestroyOnLoad. The wallet must exist before Load, because Load calls
	/// Wallet.LoadWallet. The XP table is set only after Load returns, so Load must not use it.
	/// </summary>
	public static PlayerSaveUtil Instance
	{
		get {
            if (_instance == null)
			{
				container = new GameObject();
				container.name = "PlayerSaveUtil";
				_instance = container.AddComponent(typeof(PlayerSaveUtil)) as PlayerSaveUtil;
				DontDestroyOnLoad(container);
				
				_instance.Wallet = new PlayerWallet(); 
				_instance.Load();
				_instance.XpTable = Instantiate(Resources.Load("XPTable/XPTable")) as XPTable;
			}
            return _instance;
        }
	}
	
	/// <summary>
	/// Returns the given attribute's value at upgrade level 0 for the hero type. All groups are
	/// scanned and the last one with a matching type is used; with no match it returns 0. It needs
	/// _heroUpgrades, so Load must have run first.
	/// </summary>
	public int GetDefaultUpgradeLvl(HeroWalletInfo.HeroType heroType,HeroUpgrade.AttributeType atribute)
	{
		HeroUpgradeGroup heroGroup = null;
		foreach (HeroUpgradeGroup heroUpgrade in _heroUpgrades) {
			if(heroUpgrade.HeroType == heroType)
			{
				heroGroup = heroUpgrade;
			}
		}
		
		if(heroGroup == null) return 0;
		return heroGroup.GetUpgradeAtribute(0,atribute);
	}
	
	/// <summary>
	/// Level is one more than the index of the first threshold above xp, and the last index always
	/// counts as reached. Example with thresholds [100, 250, 500]: xp 50 gives 1, xp 100 gives 2,
	/// and xp 600 stops at the last index and gives 3. An empty table gives 1.
	/// </summary>
	public int GetLevelAtXp(float xp)
	{
		for (int i = 0; i < _xpTable.XpTable.Length; i++) 
		{
			if(xp < _xpTable.XpTable[i] || i == _xpTable.XpTable.Length-1) 
			{
				return i + 1;
			}
		}
		return 1;
	}
	
	public int PlayerLevel()
	{
		// The stored int XP is widened to float for the lookup.
		return GetLevelAtXp(_playerXp);
	}
	
	/// <summary>
	/// Level n reads threshold n-1, so level 1 returns the first entry. Zero or negative levels
	/// return 0, and lvl must not be larger than the table length.
	/// </summary>
	public int GetXPNecessaryForLvl(int lvl)
	{
		if(lvl > 0) {
			return (int)_xpTable.XpTable[lvl-1];
		}
		return 0;
	}
	
	
	/// <summary>
	/// Reads each pack's valid-time string from its own key, such as "SpecialOfferTime" followed by
	/// the pack's id.
	/// </summary>
	public void LoadSpecialOffers()
	{
		foreach (SpecialOfferPack pack in SpecialOfferManager.Instance.SpecialOfferPacks) 
		{
			// A year-1000 date is the fallback for packs that were never saved. It goes through
			// ToString and DateTime.Parse with the current culture, the same path that saved
			// values take.
			string old = new DateTime(1000,1,1,1,1,1).ToString();
			string day = PlayerPrefs.GetString(SAVE_TAG_SPECIAL_OFFER_TIME + pack.SpecialOfferID,old);
			pack.ValidTime = DateTime.Parse(day);
		}
		// Called after every pack has its time, so the manager checks against the loaded times.
		SpecialOfferManager.Instance.LookForActiveSpecialOffer();
	}
	
	public void SaveSpecialOffer()
	{
		foreach (SpecialOfferPack pack in SpecialOfferManager.Instance.SpecialOfferPacks) 
		{
			// The id's string form matches the key that LoadSpecialOffers builds by concatenation.
			PlayerPrefs.SetString(SAVE_TAG_SPECIAL_OFFER_TIME + pack.SpecialOfferID.ToString(),pack.ValidTime.ToString());
		}
	}
	
	/// <summary>
	/// Same pattern as the special offers: one key per reward day, with a year-1000 fallback parsed
	/// back into TimeForActivation.
	/// </summary>
	public void LoadDailyRewards()
	{
		foreach (DailyReward reward in DailyRewardsManager.Instance.DailyRewards) 
		{
			string old = new DateTime(1000,1,1,1,1,1).ToString();
			string day = PlayerPrefs.GetString(SAVE_TAG_DAILY_REWARD_TIME + reward.DayId.ToString(),old);
			reward.TimeForActivation = DateTime.Parse(day);
		}
	}
	
	public void SaveDailyRewards()
	{
		foreach (DailyReward reward in DailyRewardsManager.Instance.DailyRewards) 
		{
			PlayerPrefs.SetString(SAVE_TAG_DAILY_REWARD_TIME + reward.DayId.ToString(),reward.TimeForActivation.ToString());
		}
	}
	
	
	
	
	/// <summary>
	/// Joins each mission's string form with '&amp;' into a single PlayerPrefs value. A separator
	/// goes in only once the text is non-empty, so one mission is stored with none, and an empty
	/// list stores an empty string.
	/// </summary>
	public void SaveCompletedMissions(ArrayList missions)
	{
		string completedMissions = string.Empty;
		foreach (MissionInfo m in missions) {
			if(completedMissions == string.Empty) {
				completedMissions += m.ConvertToString();
			} else {
				completedMissions += "&" + m.ConvertToString();
			}
		}
		PlayerPrefs.SetString(PlayerSaveUtil.SAVE_TAG_PLAYER_COMPLETED_MISSIONS, completedMissions);
	}
	
	/// <summary>
	/// Same '&amp;' join as for completed missions, under the current-missions key.
	/// LoadCurrentMissions reads this back through the cached string set in Load.
	/// </summary>
	public void SaveCurrentMissions(MissionInfo[] missions)
	{
		string currentMissions = string.Empty;
		foreach (MissionInfo m in missions) {
			if(currentMissions == string.Empty) {
				currentMissions += m.ConvertToString();
			} else {
				currentMissions += "&" + m.ConvertToString();
			}
		}
		PlayerPrefs.SetString(PlayerSaveUtil.SAVE_TAG_PLAYER_CURRENT_MISSIONS, currentMissions);
	}
	
	public void SaveSponsorConsumed(SponsorItem itemToSave)
	{
		// The key is "Sponsor" plus the sponsor type's name, and the value is 1 when consumed, 0
		// otherwise.
		PlayerPrefs.SetInt(SAVE_TAG_SPONSOR + itemToSave.SponsorType.ToString(), itemToSave.Consumed ? 1 : 0);
	}
	

	
	public void LoadSponsorConsumed(SponsorItem itemToLoad)
	{
		// Any non-zero value reads as consumed; a missing key defaults to 0, which is not
		// consumed.
		itemToLoad.Consumed = (PlayerPrefs.GetInt(SAVE_TAG_SPONSOR + itemToLoad.SponsorType.ToString(),0) == 0) ? false : true;
	}
	
	/// <summary>
	/// Reads the key straight from PlayerPrefs and refreshes the cached string too. Each '&amp;'
	/// piece is parsed, and pieces for which ParseMission returns null are dropped. An empty or
	/// missing value gives an empty list.
	/// </summary>
	public ArrayList LoadCompletedMissions()
	{
		_instance.PlayerCompletedMissions = PlayerPrefs.GetString(PlayerSaveUtil.SAVE_TAG_PLAYER_COMPLETED_MISSIONS,string.Empty);
		if(_instance.PlayerCompletedMissions != string.Empty) {
			string[] missionsParser = _instance.PlayerCompletedMissions.Split('&');
			ArrayList completedMissions = new ArrayList();
			foreach (string missionStr in missionsParser) {
				MissionInfo info = MissionInfo.ParseMission(missionStr);
				if(info!=null) completedMissions.Add(info);
			}
			return completedMissions;
		}
		return new ArrayList();
	}
	
	/// <summary>
	/// Parses the cached string that Load set, not PlayerPrefs, so missions saved after Load are
	/// not seen. When nothing is stored it returns null, not an empty array, and callers must
	/// handle that.
	/// </summary>
	public MissionInfo[] LoadCurrentMissions()
	{
		if(_instance.PlayerCurrentMissions != string.Empty) {
			string[] missionsParser = _instance.PlayerCurrentMissions.Split('&');
			ArrayList currentMissions = new ArrayList();
			foreach (string missionStr in missionsParser) {
				MissionInfo info = MissionInfo.ParseMission(missionStr);
				if(info!=null) currentMissions.Add(info);
			}
			return (MissionInfo[])currentMissions.ToArray(typeof(MissionInfo));
		}
		return default(MissionInfo[]);
	}
	
	/// <summary>
	/// Uses the same '&amp;' join as the missions. Save does not call this method or
	/// SaveAchievements, so both are written only when called directly.
	/// </summary>
	public void SaveSuggestions(Suggestion[] suggestions)
	{
		string suggestionsStr = string.Empty;
		foreach (Suggestion s in suggestions) {
			if(suggestionsStr == string.Empty) {
				suggestionsStr += s.ConvertToString();
			} else {
				suggestionsStr += "&" + s.ConvertToString();
			}
		}
		PlayerPrefs.SetString(SAVE_TAG_SUGGESTIONS, suggestionsStr);
	}
	
	/// <summary>
	/// Hands each '&amp;' piece to the suggestion manager and stops at the first one it rejects. If
	/// the string is empty or any piece fails, the manager is reset, which also discards pieces
	/// loaded before the failure.
	/// </summary>
	public void LoadSuggestions()
	{

		string suggestionsStr = PlayerPrefs.GetString(SAVE_TAG_SUGGESTIONS,string.Empty);
		bool sucess = true;
		if(suggestionsStr != string.Empty) {
			string[] suggestionsParser = suggestionsStr.Split('&');
			foreach (string suggestionStr in suggestionsParser) {
				// The &= keeps sucess false once a single load fails, and the break that follows
				// stops the loop.
				sucess &= SuggestedItemManager.Instance.LoadSuggestion(suggestionStr);
				if(!sucess)break;
			}			
		}
		if(suggestionsStr == string.Empty || !sucess) SuggestedItemManager.Instance.Reset();

	}
	
	public void SaveAchievements(Achievement[] achievements)
	{
		string achievementStr = string.Empty;
		foreach (Achievement s in achievements) {
			if(achievementStr == string.Empty) {
				achievementStr += s.ConvertToString();
			} else {
				achievementStr += "&" + s.ConvertToString();
			}
		}
		PlayerPrefs.SetString(SAVE_TAG_ACHIEVEMENTS, achievementStr);
	}
	
	/// <summary>
	/// Works like LoadSuggestions: stop at the first achievement entry that fails to load, and
	/// reset the manager if the string is empty or a load failed.
	/// </summary>
	public void LoadAchievements()
	{
		string achievementStr = PlayerPrefs.GetString(SAVE_TAG_ACHIEVEMENTS,string.Empty);
		bool sucess = true;

		if(achievementStr != string.Empty) {
			string[] achievementParser = achievementStr.Split('&');
			foreach (string entryStr in achievementParser) {
				sucess &= AchievementManager.Instance.LoadAchievement(entryStr);
				if(!sucess)break;
			}			
		}
		if(achievementStr == string.Empty || !sucess) AchievementManager.Instance.Reset();
	}
	
	/// <summary>
	/// Reads through _instance rather than this, so it must run on the singleton after _instance is
	/// set, as the Instance getter does.
	/// </summary>
	public void Load()
	{
		// The coroutine runs in the background, so the server time reaches the daily-reward
		// manager some time after Load returns.
		StartCoroutine(GetServerTimeNow());
        ArrayList heroUpgardes = new ArrayList();
        UnityEngine.Object[] loadHeros = Resources.LoadAll("HeroUpgradeInfos", typeof(HeroUpgradeGroup));
        foreach (HeroUpgradeGroup h in loadHeros) {
            heroUpgardes.Add(h);
        }
		_heroUpgrades = (HeroUpgradeGroup[])heroUpgardes.ToArray(typeof(HeroUpgradeGroup));
		
		// The wallet loads first, then daily rewards, then special offers, which finish by asking
		// the offer manager to find the active offer.
		_instance.Wallet.LoadWallet();
		
		//Get day Rewards Status
		_instance.LoadDailyRewards();
		
		//Get SpecialOffersStatus
		_instance.LoadSpecialOffers();
			
			// Each key has its own default for a fresh install: counters start at 0, bool flags
			// are stored as ints where any non-zero value means true, and the session and
			// first-mission-screen flags default to 1 so they start true.
			_instance.FurthestDaily = PlayerPrefs.GetInt(SAVE_TAG_FURTHEST_DAILY,0);
			_instance.PlayerBestRecord = PlayerPrefs.GetInt(SAVE_TAG_PLAYER_BEST_RECORD,0);
                
			_instance.TotalAppUseTime = PlayerPrefs.GetFloat(SAVE_TAG_TOTAL_TIME_USE_OF_APP,0);
				
			_instance.SelectedHero = PlayerPrefs.GetInt(SAVE_TAG_PLAYER_SELECTED_HERO,0);
				
			_instance.PlayerXp = PlayerPrefs.GetInt(SAVE_TAG_PLAYER_XP,0);	
				
			_instance.UnlockedSponsorRevive = (PlayerPrefs.GetInt(SAVE_TAG_UNLOCKED_SPONSOR_REVIVE,0) == 0) ? false : true;
				
			_instance.PlayerEverConnectedToFace = (PlayerPrefs.GetInt(SAVE_TAG_PLAYER_EVER_CONNECTED_TO_FACE,0) == 0) ? false : true;
				
			_instance.FirstGameSession = (PlayerPrefs.GetInt(SAVE_TAG_FIRST_GAME_SESSION,1) == 0) ? false : true;
			
			_instance.SecondGameSession = (PlayerPrefs.GetInt(SAVE_TAG_SECOND_GAME_SESSION,1) == 0) ? false : true;
			
			_instance.NumberOfGameSession = PlayerPrefs.GetInt(SAVE_TAG_NUMBEROF_GAME_SESSION,0);
			
			_instance.FirstMissionScreen = (PlayerPrefs.GetInt(SAVE_TAG_FIRST_MISSION_SESSION,1) == 0) ? false : true;
			
			_instance.GrantedAdRevive = (PlayerPrefs.GetInt(SAVE_TAG_ADS_REVIVE,0) == 0) ? false : true;
			
			_instance.NoAdsBoost = (PlayerPrefs.GetInt(SAVE_TAG_PLAYER_NO_ADS_BOOST,0) == 0) ? false : true;
					
			_instance.EverEnteredHeroScreen = (PlayerPrefs.GetInt(SAVE_TAG_EVER_ENTERED_HEROSCREEN,0) == 0) ? false : true;
			
			_instance.RatedUs = (PlayerPrefs.GetInt(SAVE_TAG_RATED_US,0) == 0) ? false : true;
					
			_instance.EverUsedRevive = (PlayerPrefs.GetInt(SAVE_TAG_EVER_USED_REVIVE,0) == 0) ? false : true;
			
			_instance.EverEnteredShop = (PlayerPrefs.GetInt(SAVE_TAG_EVER_ENTERED_SHOP,0) == 0) ? false : true;
			
			
			_instance.PlayerCurrentMissions = PlayerPrefs.GetString(PlayerSaveUtil.SAVE_TAG_PLAYER_CURRENT_MISSIONS, string.Empty);
			
			// Music and sound read as on only when the stored value is exactly 1, and both default
			// to 1.
			_instance.MusicOn = (PlayerPrefs.GetInt(SAVE_TAG_MUSIC_ON, 1) == 1);
			
			_instance.SFXOn = (PlayerPrefs.GetInt(SAVE_TAG_SFX_ON, 1) == 1);
			
			// A missing notification key gives -1, which tells it apart from any value that was
			// saved.
			_instance.Notification1 = PlayerPrefs.GetInt(SAVE_TAG_NOTIFICATION_1, -1);
			_instance.Notification2 = PlayerPrefs.GetInt(SAVE_TAG_NOTIFICATION_2, -1);
			_instance.Notification3 = PlayerPrefs.GetInt(SAVE_TAG_NOTIFICATION_3, -1);
			
			_instance.RewardNotification = PlayerPrefs.GetInt(SAVE_TAG_REWARD_NOTIFICATION, -1);
			
			// With no saved value, today's long date string is used, and the next Save stores it,
			// so after that the first recorded date is kept.
			_instance.FirstAccessTime = PlayerPrefs.GetString(SAVE_TAG_FIRST_ACCESS_TIME, System.DateTime.Now.ToLongDateString());
			
			// With no saved value, this parses DateTime.MinValue's string form, written with the
			// current culture.
			_instance.GoldDiggerTimmer = System.DateTime.Parse(PlayerPrefs.GetString(SAVE_TAG_GOLD_DIGGER_TIME,DateTime.MinValue.ToString()));
	}
	
	/// <summary>
	/// Skipped when the device reports no network. Otherwise it waits for the request, and only an
	/// error-free reply is logged and parsed.
	/// </summary>
	public IEnumerator GetServerTimeNow()
	{
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			WWW serverTime = new WWW("http://www.timeservice.example/files/hour.php");
			yield return serverTime;
			
			if(serverTime.error == null)
			{
				Debug.Log(serverTime.text);
				ParseServerTime(serverTime.text);	
			}
		}
		
	}
	
	/// <summary>
	/// Expects exactly two space-separated parts: the first is split on '/' into day, month and
	/// year, the second on ':' into hour, minute and second. Any other shape, or a part that is not
	/// an integer, is ignored silently and no time is sent.
	/// </summary>
	private void ParseServerTime(string time)
	{
		string[] dateHour = time.Split(' ');
		
		int day= 0;
		int month = 0;
		int year = 0;
		int hour = 0;
		int minute = 0;
		int seconds = 0;
		
		if(dateHour.Length == 2)
		{
			string[] date = dateHour[0].Split('/');
			string[] myHour = dateHour[1].Split(':');
			
			if(date.Length == 3 && myHour.Length == 3)
			{
				if( int.TryParse(date[0], out day) &&
					int.TryParse(date[1], out month) &&
					int.TryParse(date[2], out year) &&
					int.TryParse(myHour[0], out hour) &&
					int.TryParse(myHour[1], out minute) &&
					int.TryParse(myHour[2], out seconds) )
				{
					DailyRewardsManager.Instance.SetNewServerTime(new DateTime(year,month,day,hour,minute,seconds));
				}
			}
				
		}
	}
	
	public void Save()
	{
		// Adds the minutes elapsed since the last save (or since launch) to the running total.
		// Time.realtimeSinceStartup is in seconds, so dividing by 60 gives minutes. Example: 90
		// seconds adds 1.5.
		_totalAppUseTime += (Time.realtimeSinceStartup - _appUseTimeSaved)/60;
		// Moving the marker to now makes the next Save add only the time since this one.
		_appUseTimeSaved = Time.realtimeSinceStartup;
		PlayerPrefs.SetFloat(SAVE_TAG_TOTAL_TIME_USE_OF_APP,_totalAppUseTime);
		
		// The wallet, daily rewards and special offers are written before the other fields, each
		// by its own save routine.
		_wallet.SaveWallet();
		SaveDailyRewards();
		SaveSpecialOffer();
		
		// Missions are saved only when a mission tracker exists; completed missions also need a
		// non-null list.
		if(MissionTracker.Instance != null) {
			if(MissionTracker.Instance.CompletedMissions != null)
				SaveCompletedMissions(MissionTracker.Instance.CompletedMissions);
			SaveCurrentMissions(MissionTracker.Instance.CurrentMissions);
		}
		
		PlayerPrefs.SetInt(SAVE_TAG_FURTHEST_DAILY, _instance.FurthestDaily);
		PlayerPrefs.SetInt(SAVE_TAG_PLAYER_BEST_RECORD, _instance.PlayerBestRecord);
		PlayerPrefs.SetInt(SAVE_TAG_PLAYER_XP, _instance.PlayerXp);
		// Bools are written as 1 or 0, which matches Load's tests: non-zero means true, and for
		// music and sound exactly 1 means true.
		PlayerPrefs.SetInt(SAVE_TAG_UNLOCKED_SPONSOR_REVIVE, _instance.UnlockedSponsorRevive ? 1 : 0);
		PlayerPrefs.SetInt(SAVE_TAG_PLAYER_EVER_CONNECTED_TO_FACE, _instance.PlayerEverConnectedToFace ? 1 : 0);
		PlayerPrefs.SetInt(SAVE_TAG_FIRST_GAME_SESSION, _instance.FirstGameSession ? 1 : 0);
		PlayerPrefs.SetInt(SAVE_TAG_SECOND_GAME_SESSION, _instance.SecondGameSession ? 1 : 0);
		PlayerPrefs.SetInt(SAVE_TAG_NUMBEROF_GAME_SESSION, _instance.NumberOfGameSession);	
		PlayerPrefs.SetInt(SAVE_TAG_FIRST_MISSION_SESSION, _instance.FirstMissionScreen ? 1 : 0);			
		PlayerPrefs.SetInt(SAVE_TAG_ADS_REVIVE, _instance.GrantedAdRevive ? 1 : 0);
		PlayerPrefs.SetInt(SAVE_TAG_PLAYER_NO_ADS_BOOST, _instance.NoAdsBoost ? 1 : 0);
		PlayerPrefs.SetInt(SAVE_TAG_EVER_ENTERED_HEROSCREEN, _instance.EverEnteredHeroScreen ? 1 : 0);
		PlayerPrefs.SetInt(SAVE_TAG_EVER_USED_REVIVE, _instance.EverUsedRevive ? 1 : 0);
		PlayerPrefs.SetInt(SAVE_TAG_RATED_US,_instance.RatedUs ? 1 : 0);
		PlayerPrefs.SetInt(SAVE_TAG_EVER_ENTERED_SHOP, _instance.EverEnteredShop ? 1 : 0);
		PlayerPrefs.SetInt(SAVE_TAG_PLAYER_SELECTED_HERO, _instance.SelectedHero);
		PlayerPrefs.SetInt(SAVE_TAG_MUSIC_ON, _instance.MusicOn ? 1 : 0);
		PlayerPrefs.SetInt(SAVE_TAG_SFX_ON, _instance.SFXOn ? 1 : 0);
		
		PlayerPrefs.SetInt(SAVE_TAG_NOTIFICATION_1, _instance.Notification1);
		PlayerPrefs.SetInt(SAVE_TAG_NOTIFICATION_2, _instance.Notification2);
		PlayerPrefs.SetInt(SAVE_TAG_NOTIFICATION_3, _instance.Notification3);
		
		PlayerPrefs.SetInt(SAVE_TAG_REWARD_NOTIFICATION, _instance.RewardNotification);

		PlayerPrefs.SetString(SAVE_TAG_FIRST_ACCESS_TIME, _instance.FirstAccessTime);
		
		// Stored with the current culture's ToString, the same form that Load parses back.
		PlayerPrefs.SetString(SAVE_TAG_GOLD_DIGGER_TIME, _instance.GoldDiggerTimmer.ToString());
	}

	/// <summary>
	/// Saves every time a scene finishes loading.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		Save();
	}
	
	/// <summary>
	/// Also saves when the component is destroyed.
	/// </summary>
	void OnDestroy()
	{
		Save();
	}
	
	//saves when closed while not paused
	void OnApplicationQuit()
    {  
		Save();
    }
	
	/// <summary>
	/// On resume (pauseStatus false) it fetches the server time again; pausing saves nothing here.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
    {  
		if(!pauseStatus)
		{
			StartCoroutine(GetServerTimeNow());	
		}
		
    }
	
	/// <summary>
	/// One more than the player's level. Example: level 2 gives 3.
	/// </summary>
	public int PlayerMaxCombo()
	{
		return GetLevelAtXp(_playerXp) + 1;
	}

	/// <summary>
	/// Reads the currency straight from the wallet; the wallet must exist, which the Instance
	/// getter ensures.
	/// </summary>
	public int GetPlayerCurrency(){
		return _wallet.PlayerCurrency;
	}
}
