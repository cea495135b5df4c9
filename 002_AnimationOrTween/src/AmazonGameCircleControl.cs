using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// Lazy singleton for the game service. It is found in the scene or created and kept across scene
/// loads.
/// </summary>
public class AmazonGameCircleControl : MonoBehaviour 
{
	/// <summary>
	/// Set when the instance is destroyed and never cleared. After that, Instance stays null for
	/// the rest of the run.
	/// </summary>
	public static bool _isDestroying;

	private static AmazonGameCircleControl _instance = null;
	public static AmazonGameCircleControl Instance
	{
		get 
		{
			// It searches the scene first, so a level that already holds one does not get a
			// duplicate.
			if (_instance ==null && !_isDestroying)
			{
				//If the board is null then try and locate it first, we use this when loading back from another level so that we can locate the board if we already have one in the scene
				//Otherwise it may think it's not been entered when it's possibly transitioning between levels
				_instance = (AmazonGameCircleControl)FindObjectOfType(typeof(AmazonGameCircleControl));
			
				if (!_instance)
				{
					//If there still is none then create a new one.
					GameObject go = new GameObject();
					go.name="AmazonGameCircleControl";
					
					_instance = (AmazonGameCircleControl) go.AddComponent(typeof(AmazonGameCircleControl));
				}
				// Found or created, the instance is marked DontDestroyOnLoad, so a level change does
				// not destroy it and leave Instance null.
				DontDestroyOnLoad(_instance.gameObject);
			}
				return _instance;
		}
	}
	
	//achievementa and leaderboard things
	public List<AGSAchievement> _amazonAchievements=null;
	private bool _achievementLoaded=false;
	
	// Use this for initialization
	public void Start () 
	{
		//Add the event handlers to listen for successful and failed calls from the game service
		AGSClient.ServiceReadyEvent += ServiceReady;
		AGSAchievementsClient.RequestAchievementsSucceededEvent += AchievementsRecieved;
		AGSAchievementsClient.RequestAchievementsFailedEvent += AchievementsFailedToRecieve;
	}
	
	public void OnDestroy()
	{
		AGSClient.ServiceReadyEvent -= ServiceReady;
		AGSAchievementsClient.RequestAchievementsSucceededEvent -= AchievementsRecieved;
		AGSAchievementsClient.RequestAchievementsFailedEvent -= AchievementsFailedToRecieve;
		
		_isDestroying=true;
		_instance=null;
		
	}
	
    #region ON INIT
    public List<AGSAchievement> AmazonAchievements 
	{
		get { return _amazonAchievements; }
		set { _amazonAchievements = value; }
	}
	
    public bool AchievementLoaded 
	{
		get { return _achievementLoaded; }
		set { _achievementLoaded = value; }
	}
	#endregion
	
	
	// Update is called once per frame
	public void Update () 
	{
	
	}
	
	public void Authenticate()
	{
		if(!AGSClient.IsServiceReady() && SocialManager.Instance.IsAmazonPlatform)
			{
				Debug.Log("Amazon Game Circle will authenticate");
				// Only on the Amazon platform and only while the service is not ready. Success
				// arrives through ServiceReady.
				AGSClient.Init(false, true, false);
			}
		
	}
	
	public bool IsAuthenticated()
	{
		bool response=false;
		
		if(SocialManager.Instance.IsAmazonPlatform)
		{
			response=AGSClient.IsServiceReady();
		}
		
		return response;
	}
	
	public void LoadAchievements()
	{
		if(AGSClient.IsServiceReady())
		{
			Debug.Log("AmazonGameCircleLog: asking for acheivs");
			AGSAchievementsClient.RequestAchievements();
		}
	}
	
	//events
    public  void ServiceReady() 
    {
        // The achievements client is initialized before the first request. The result arrives
        // asynchronously through AchievementsRecieved.
        AGSAchievementsClient.Initialize();

        // start loading our achievements
        Debug.Log("Amazon Achievements requested!");
        AGSAchievementsClient.RequestAchievements();
    }
    
    public void AchievementsRecieved(List<AGSAchievement> allAchievements)
    {
		Debug.Log("AmazonGameCircleLog: all achievs recieved");
        _amazonAchievements=allAchievements;
    }

    public void AchievementsFailedToRecieve(string error)
    {
		Debug.Log("AmazonGameCircleLog: error on getting achievs: "+error);
    }

    #region Region: Getters and setters
    public AGSAchievement GetAchievement(string identifier)
    {
		// Throws on a null identifier before any lookup.
		Debug.Log("AmazonGameCircleLog: getting achievement->"+identifier.ToString()+" count ");
		
		if(_amazonAchievements==null)
			Debug.Log("achievements null");
		else
			Debug.Log("achievements count "+_amazonAchievements.Count.ToString());
		
        AGSAchievement achievement=null;
		
		// Returns null while the list is missing or empty and when no id matches. Find also
		// returns null on no match, even though "found one" is logged either way.
		if(_amazonAchievements!=null && _amazonAchievements.Count>0)
		{
			achievement = _amazonAchievements.Find(element => element.id == identifier);
			Debug.Log("found one");
		}

		return achievement;
    }
    #endregion
}
