/*
 * Wraps the PlayGameServices plugin for sign-in, achievements and leaderboards behind a singleton
 * that persists across scene loads. Each method that calls the service first checks isSignedIn and
 * otherwise does nothing. LoadAchievements fills the achievement metadata cache, and
 * GetAchievement searches that cache by id, returning null when the cache is empty or has no
 * match.
 */
using UnityEngine;
using System.Collections.Generic;

public class GooglePlayServicesControl : MonoBehaviour 
{	
	public static bool _isDestroying;

	private static GooglePlayServicesControl _instance = null;

	
	public static GooglePlayServicesControl Instance
	{
		get
		{
			// Reuses a control already in the scene before creating one, and keeps either across
			// loads; after OnDestroy this returns null.
			if (_instance == null && !_isDestroying)
			{
				_instance = FindObjectOfType(typeof(GooglePlayServicesControl)) as GooglePlayServicesControl;

				if (!_instance) 
				{
					_instance = new GameObject("GooglePlayServicesControl").AddComponent(typeof(GooglePlayServicesControl)) as GooglePlayServicesControl;
				}

				DontDestroyOnLoad(_instance.gameObject);
			}

			return _instance;
		}
	}
	
	public List<GPGAchievementMetadata> _googlePlayAchievements;
	
	public void Start()
	{
	}
	
	
	public void OnDestroy()
	{	
		// Once this flag is set, Instance never finds or creates a control again.
		_isDestroying = true;
		_instance = null;
	}

	public List<GPGAchievementMetadata> GooglePlayAchievements
	{
		get { return _googlePlayAchievements; }
		set { _googlePlayAchievements = value; }
	}
	
	/// <summary>
	/// Not set by this class; other code reads and writes it through AchievementLoaded.
	/// </summary>
	private bool _achievementLoaded = false;
	
	public bool AchievementLoaded
	{
		get {return _achievementLoaded;}
		set { _achievementLoaded = value; }
	}
	
	public void Update()
	{
	
	}

	public void Authenticate()
	{	
		if(!PlayGameServices.isSignedIn())
		{
			Debug.Log("PlayServices will authenticate");
			PlayGameServices.authenticate();		
		}
	}

	public bool IsAuthenticated()
	{
		return PlayGameServices.isSignedIn();
	}

	public void ReportAchievement(string identifier, int amountToIncrease = 1)
	{
		if(PlayGameServices.isSignedIn())
		{
			PlayGameServices.incrementAchievement(identifier,amountToIncrease);

		}

	}

	public void ReportScore(int score, string leaderBoardId)
	{
		if(PlayGameServices.isSignedIn())
		{
			PlayGameServices.submitScore(leaderBoardId,score);
		}
	}
	
	/// <summary>
	/// Asks for all-time scores on the board; this method does not return the results.
	/// </summary>
	public void RetrieveFriends(string leaderBoardId)
	{
		if(PlayGameServices.isSignedIn())
		{
			PlayGameServices.loadScoresForLeaderboard( leaderBoardId, GPGLeaderboardTimeScope.AllTime, false, false );

		}
	}
	

	public void LoadAchievements()
	{
		if(PlayGameServices.isSignedIn())
		{
			// Fetches only when the cache is null or empty, so a filled list is not refreshed
			// here.
			if(_googlePlayAchievements == null || _googlePlayAchievements.Count == 0)
			{
				_googlePlayAchievements = PlayGameServices.getAllAchievementMetadata();
			}
		}
	}
	
	
	public GPGAchievementMetadata GetAchievement(string identifier)
	{
		
		if(_googlePlayAchievements == null)
		{
			Debug.Log("achievements null");
		}
		else
		{
			Debug.Log("achievements count " + _googlePlayAchievements.Count);
		}
		GPGAchievementMetadata achievement = null;
		
		if(_googlePlayAchievements != null && _googlePlayAchievements.Count > 0) 
		{
			
			achievement = _googlePlayAchievements.Find
			(
				delegate( GPGAchievementMetadata element)
				{
					return element.achievementId == identifier;
				}
			);
			
			// Logged whenever the list is non-empty, even if Find returned null.
			Debug.Log("found one");
		}
		
		
		return achievement;
	}
	

	
}
