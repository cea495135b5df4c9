/*
 * Persistent, lazily created singleton that starts platform sign-in and holds the
 * FacebookConnectionManager found on its own GameObject. InitAllSocialNetwords runs once while the
 * internet is reachable and starts a coroutine that, in this code, initializes only the Google
 * Play path. On Android, that path authenticates with Amazon GameCircle on Amazon builds.
 * Otherwise it signs in to Google Play Games (or loads achievements if already signed in) and
 * subscribes to GPGManager events.
 */
using UnityEngine;
using System.Collections;

public class SocialManager : MonoBehaviour {	
	private FacebookConnectionManager _facebookManager;
	
	/// <summary>
	/// Public field, so the value set on the prefab overrides this default.
	/// </summary>
	public bool _isAmazonPlatform = true;
	public bool IsAmazonPlatform {
		get { return _isAmazonPlatform; }
	}
	
	public FacebookConnectionManager FacebookConnectionManager{
		get { return _facebookManager; }
		set { _facebookManager = value; }
	}
	
	public enum SocialNetworkType{
		Facebook,
		Twitter,
		GameCenter,
		GooglePlayServices
	}
	
	
	private static SocialManager _instance;
	/// <summary>
	/// Set in OnDestroy so that Instance does not spawn a new manager during shutdown; nothing here
	/// clears it again.
	/// </summary>
	public static bool _isDestroying = false;
	public static SocialManager Instance {
		get {
			if(_instance == null && !_isDestroying){				
				// The prefab must exist at Resources/Social/SocialManager and carry both
				// components, or the lookups below return null.
				GameObject newInstance = Instantiate(Resources.Load("Social/SocialManager")) as GameObject;
				_instance = newInstance.GetComponent<SocialManager>();
				_instance.FacebookConnectionManager = _instance.GetComponent<FacebookConnectionManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}		
	}
	
	private bool _socialNetworksInitialized = false;
	
	public int _preLoadFriends = 8;	
	public int PreLoadFriends{
		get { return _preLoadFriends;}
	}
	
	void Start () {
			
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	public void InitAllSocialNetwords(){								
		// The flag is set only when this check passes, so a call made while offline can succeed
		// later.
		if(Application.internetReachability != NetworkReachability.NotReachable && !_socialNetworksInitialized){
			_socialNetworksInitialized = true;
			StartCoroutine(Instance.InitSocialNetworks(SocialNetworkType.GooglePlayServices));
		}
	}
	
	public IEnumerator InitSocialNetworks(SocialNetworkType network){
		switch(network){
			case SocialNetworkType.Facebook:
				_facebookManager.InitFacebook();			
				break;	
			case SocialNetworkType.GameCenter:
				InitGameCenter();				
				break;
			case SocialNetworkType.GooglePlayServices:
					InitPlayServices();				
				break;
			default:
				Debug.Log("The selected social network does not exist!");
				break;
		}
		// Initialization runs synchronously; the single yield just ends the coroutine on the next
		// frame.
		yield return null;
	}
	
	public void InitGameCenter(){
	}
	
	public void InitPlayServices(){
		 if (Application.platform ==RuntimePlatform.Android) {				
				if(Instance.IsAmazonPlatform){
					Debug.Log("AmazonGCLog: entered a service ready code!");
					AmazonGameCircleControl.Instance.Authenticate();
				}else{
					// Authenticates only when online and not yet signed in; an existing session
					// skips straight to loading achievements.
					if(Application.internetReachability != NetworkReachability.NotReachable && !PlayGameServices.isSignedIn() )
						GooglePlayServicesControl.Instance.Authenticate();
					else if(PlayGameServices.isSignedIn() ){
						Debug.Log("playerIsSignedIn!");
						GooglePlayServicesControl.Instance.LoadAchievements();
					}
				}
			
			// The auth handlers remove both auth subscriptions after either outcome, while the
			// achievement handlers stay subscribed.
			if(!Instance.IsAmazonPlatform){
				GPGManager.authenticationSucceededEvent += PlayerAuthenticated;			
				GPGManager.authenticationFailedEvent += PlayerFailedToAuthenticate;			
				GPGManager.unlockAchievementSucceededEvent += AchievementUnlockSucess;
				GPGManager.unlockAchievementFailedEvent += AchievementUnlockFail;
			}
		}
	}
	
	
	public void PlayerAuthenticated(string id = ""){
		if(!Instance.IsAmazonPlatform){
			Debug.Log("GoogleplayLog: player logged in!");
			GPGManager.authenticationSucceededEvent -= PlayerAuthenticated;			
			GPGManager.authenticationFailedEvent -= PlayerFailedToAuthenticate;
			GooglePlayServicesControl.Instance.LoadAchievements();
		}
	}
	
	public void AchievementUnlockSucess(string achievId,bool newlyUnlocked){
		
	}
	
	public void AchievementUnlockFail(string achievId, string error){
		
	}
	
	public void PlayerFailedToAuthenticate(string error){
		if(!Instance.IsAmazonPlatform){
			GPGManager.authenticationSucceededEvent -= PlayerAuthenticated;			
			GPGManager.authenticationFailedEvent -= PlayerFailedToAuthenticate;
		}
	}
	
	public void OnDestroy(){
		_isDestroying = true;
	}
}
