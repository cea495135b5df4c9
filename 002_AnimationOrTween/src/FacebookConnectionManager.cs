/*
 * Tracks the game's Facebook connection as a small state machine and keeps a list of friends who
 * play, sorted by score, with the player included. Start calls InitFacebook, which subscribes to
 * the plugin's session, reauthorization and graph events and then calls CheckFacebookStage to
 * choose a state; ChangeState starts the work tied to each state. Friend data flows through
 * infoRecievedPlayer and infoRecievedFriends, then ScoresRecieved, then
 * SelectPlayersThatPlayedTheGame, which calls CheckFacebookStage again; entering Avaliable merges
 * the player into the list and sorts it. Update polls connectivity and runs queued actions only
 * while no game is running, and the leaderboard lookups and photo loaders all read the shared
 * _friendsWithGame list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class FacebookConnectionManager : MonoBehaviour 
{

	#region data
	
	/// <summary>
	/// Connection stages. CheckFacebookStage picks among them, and ChangeState starts the work each
	/// one needs. LogIn, GettingPermission and GetFriends wait for plugin callbacks, Avaliable and
	/// NoInternet are polled every frame by UpdateStateMachine, and Unavaliable is left only when a
	/// plugin event or another caller checks the stage again.
	/// </summary>
	public enum FacebookState
	{
		NoInternet,
		LogIn,
		GettingPermission,
		GetFriends,
		Avaliable,
		Unavaliable,
		FastLogin
	};
	
	/// <summary>
	/// Actions deferred by AddActionToQueue. They run once, in order, on the first idle frame spent
	/// in Avaliable. ReauthorizationFail drops them all.
	/// </summary>
	private List<Action> _actionQueue = new List<Action>();
	[HideInInspector]
	public BragHeroIcon[] _heroIcons;
	public Action FriendsRetrieved;
	public Action FriendsRetrivedError;
	private string _gameLink = string.Empty;
	/// <summary>
	/// Prefix for posted image links. The icon or badge sprite name plus ".png" is appended to it.
	/// </summary>
	public string _iconPath = "app.lk/killallzombies?x=a";
	private Action<string,object> EventCompletion;
	
	public Action MoneyAdded;
	
	private FriendInfo _playerInfo;
	private List<FriendInfo> _allFriends;
	private List<FriendInfo> _friendsWithGame;
	
	//information
	public FriendInfo PlayerInfo {
		get { return _playerInfo; }
		set { _playerInfo = value; }
	}
	
	public List<FriendInfo> AllFriends {
		get { return _allFriends; }
		set { _allFriends = value; }
	}
	
	public List<FriendInfo> FriendsWithGame {
		get { return _friendsWithGame; }
		set { _friendsWithGame = value; }
	}
	
	private FacebookState _currentState = FacebookState.NoInternet;
	
	#endregion
	#region interfaceMethods
	
	/// <summary>
	/// GetFriends counts as available, so score submission goes ahead while friend data is still
	/// loading.
	/// </summary>
	public bool IsFacebookAvaliable(){
		return _currentState == FacebookState.Avaliable || _currentState == FacebookState.GetFriends;
	}
	public void ProcessPostImage(Achievement achiev){
		StartCoroutine(PostImage(achiev));
	}
	
	/// <summary>
	/// Posts the achievement with its localized title wrapped in quotes. The coroutine yields once
	/// after the request is sent. The outcome arrives later through ImagePosted, which only logs
	/// errors.
	/// </summary>
	public IEnumerator PostImage(Achievement achiev)
	{
		string msg = LocaleManager.GetString("BragAchievement1") +
				"' "+LocaleManager.GetString(achiev.TitleText) +" '"+ LocaleManager.GetString("BragAchievement2");
	
		string imageLink =_iconPath + achiev.BragImage.name+".png";
		
		string caption = LocaleManager.GetString("FacebookCaption");
		Facebook.instance.postMessageWithLinkAndLinkToImage(
			LocaleManager.GetString("BragAchievement3"), _gameLink, 
			msg, imageLink, caption,
			ImagePosted
		);
		yield return null;
	}
	
	public void ProcessBrag(){
		StartCoroutine(Brag());
	}
	
	public IEnumerator Brag()
	{
		// The saved hero index is cast to the hero enum and matched against the icon types. A post
		// is sent for each matching icon, so no match means nothing is posted.
		HeroWalletInfo.HeroType selectedHero = (HeroWalletInfo.HeroType)PlayerSaveUtil.Instance.SelectedHero;
		foreach(BragHeroIcon hero in _heroIcons){
			if(hero.Type == selectedHero){
				//heroName
				string heroName = LocaleManager.GetString(PlayerSaveUtil.Instance.Wallet.
                                                           GetHeroUpgradeInfo(selectedHero).Name);
				// Shows a popup with no buttons while the post is in flight. BragFinished then
				// opens a single-button popup with the result.
				PopupController.Instance().CreateNoButtonPopUp(LocaleManager.GetString("PostingTitle") , 
				                                               LocaleManager.GetString("PostingMessage") );
				
				string bragmsg1 = LocaleManager.GetString("BragMessage1");
				// Total points add the distance, and the sum is cast to int, so 1200.7 points and
				// 350.4 distance give "1551" while distance alone gives "350".
				string totalPoints = ((int)(RewardTracker.Instance.TotalPoints + RewardTracker.Instance.DistanceRan)).ToString();
				string bragmsg2 = LocaleManager.GetString("BragMessage2");
				string distance = ((int)RewardTracker.Instance.DistanceRan).ToString();
				string bragmsg3 = LocaleManager.GetString("BragMessage3");
				
				AnaliticsManager.Instance.RegisterFacebookShare();
				
				string msg = bragmsg1 + distance + bragmsg2 + totalPoints+bragmsg3;
				
				string imageLink = _iconPath + hero.Icon.name+".png";
				Debug.Log(_gameLink);
				Debug.Log(msg);
				Debug.Log(heroName + " - lvl"+ PlayerSaveUtil.Instance.PlayerLevel().ToString());
				
				// The hero name and level go in the post's text slot, and the brag message goes in
				// the caption slot.
				Facebook.instance.postMessageWithLinkAndLinkToImage(
					LocaleManager.GetString("GameName"), _gameLink, 
                    heroName + " - lvl " + PlayerSaveUtil.Instance.PlayerLevel().ToString()
					, imageLink, msg,
					BragFinished);
			}
		}
		yield return null;
	}
	public void ImagePosted(string error, object result)
	{
		if(error != null)
		{
			Debug.LogError("error posting image: " + error);
		}
	}
	
	private void BragFinished(string error, object result)
	{
		if(error != null)
		{
			PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("NoConnection") , 
				                                               LocaleManager.GetString("NoConnectionMessage") , 
				                                               LocaleManager.GetString("ok"),gameObject,string.Empty);
			
			Debug.Log("error on brag was: " + error);
		}
		else
		{
			PopupController.Instance().CreateSingleButtonPopUp( LocaleManager.GetString("PostSucessTitle") , 
			                                              LocaleManager.GetString("PostSucess"), 
			                                              LocaleManager.GetString("ok"),
			                                              gameObject,
			                                              string.Empty);
		}
	}

	#endregion	
	#region normalMonoStuff

	void Start()
	{
		InitFacebook();
		
		if(SocialManager.Instance.IsAmazonPlatform )
		{
			_gameLink = "app.lk/killallzombies?x=a";
		}
		else
		{
			_gameLink = "app.lk/killallzombies?x=a";
			
		}
	}
	
	/// <summary>
	/// Copies the queue and clears it before invoking anything. An action that enqueues another
	/// therefore does not change the list being iterated, and the new action waits for a later
	/// frame.
	/// </summary>
	void UpdateActionQueue(){
		if(_currentState == FacebookState.Avaliable){
			
			List<Action> methodsToRemove = new List<Action>();
			foreach(Action act in _actionQueue){
				methodsToRemove.Add(act);
			}
			_actionQueue.Clear();
			foreach(Action act in methodsToRemove){
				act.Invoke();
			}
			
			methodsToRemove.Clear();
		}
	}
	
    /// <summary>
    /// Only Avaliable and NoInternet are polled here. Avaliable drops to NoInternet when
    /// reachability is lost. NoInternet re-runs CheckFacebookStage every frame once a connection
    /// exists, until that call moves it to another state.
    /// </summary>
    private void UpdateStateMachine(){
         switch(_currentState){
            case FacebookState.LogIn:
                 break;
             case FacebookState.GettingPermission:
                 break;
              case FacebookState.GetFriends:
                 // check wait for retrive friends
                 break;
              case FacebookState.Avaliable:
                 //check to see if internet is available
                 if(Application.internetReachability == NetworkReachability.NotReachable)
                 {
                     //connection lost
                     ChangeState(FacebookState.NoInternet);
                     
                 }
                 break;
              case FacebookState.NoInternet:
                 if(Application.internetReachability != NetworkReachability.NotReachable)
                 {
                     CheckFacebookStage();
					
                 }
                 break;
				
         }
     }
     void Update(){
		// Polling and queued actions pause while a game is running and resume once it stops or
		// there is no GameManager.
		if(GameManager.Instance == null || !GameManager.Instance.IsGameRunning())
		{
			UpdateStateMachine();
			UpdateActionQueue();
		}
    }

	/// <summary>
	/// DestroyImmediate frees each downloaded texture. Nulling the reference makes GetPhoto and
	/// LoadFacebookPhotos download it again on the next request.
	/// </summary>
	public void UnloadPhotos(){
		if(_friendsWithGame != null){
			foreach(FriendInfo info in _friendsWithGame){
				DestroyImmediate(info.PhotoTexture);
				info.PhotoTexture = null;
			}
		}
	}
	
	/// <summary>
	/// Both publish permissions must be in the current session; having only one counts as missing.
	/// </summary>
	public bool HasAllPermissions()
	{
		List<object> currentPermissions = FacebookAndroid.getSessionPermissions();
		
		if(currentPermissions.Contains("publish_actions") && currentPermissions.Contains("publish_stream"))
		{
			return true;
		}
		
		return false;
	}
	
	private bool SessionValid(){
		return FacebookAndroid.isSessionValid();
	}
	
	/// <summary>
	/// Decision order: no reachability goes to NoInternet; an invalid session goes to Unavaliable.
	/// With a valid session, missing publish permissions on a first-ever connection go to
	/// GettingPermission. Otherwise the code goes to GetFriends if not already fetching or
	/// available, and to Avaliable if it is. SelectPlayersThatPlayedTheGame relies on that last
	/// branch to finish a fetch.
	/// </summary>
	private void CheckFacebookStage()
	{
		Debug.Log("checking Fb state");
		
		//check if internet is avaliable:
		if(Application.internetReachability == NetworkReachability.NotReachable )
		{
			//no internet
			Debug.Log("no internet");
			ChangeState(FacebookState.NoInternet);
		}
		else if(SessionValid())
		{			
			// Once PlayerEverConnectedToFace is set, missing publish permissions no longer trigger
			// reauthorization, and the code moves on to fetching friends.
			if( !HasAllPermissions() && !PlayerSaveUtil.Instance.PlayerEverConnectedToFace)
			{
				Debug.Log("no permissions and first time, getting it");
				Debug.Log("DOES NOT HAVE ALL PERMISSIONS!");
				
				ChangeState(FacebookState.GettingPermission);	
			}
			else if(_currentState != FacebookState.Avaliable && _currentState != FacebookState.GetFriends ){
				
				// The token comes from the Android session before any graph request, so the
				// getPlayerAndFriendsInfo call that ChangeState makes next uses it.
				Facebook.instance.accessToken = FacebookAndroid.getAccessToken();
				//first time connected, therefore give it the gold!
				
				
				CheckEverConnected();
				Debug.Log("getting friends "+Facebook.instance.accessToken);
				ChangeState(FacebookState.GetFriends);
			}
			else
			{
				CheckEverConnected();
				ChangeState(FacebookState.Avaliable);
			}				
		}
		else
		{
			ChangeState(FacebookState.Unavaliable);
		}
	}
	
	
	/// <summary>
	/// Handlers are attached before init and the first stage check, so session events raised from
	/// then on reach this component.
	/// </summary>
	public void InitFacebook(){
		
		FacebookManager.sessionOpenedEvent += FacebookLoggedIn;
		FacebookManager.loginFailedEvent += FacebookLoginFailed;
		FacebookManager.reauthorizationSucceededEvent += ReauthorizationSucess;
		FacebookManager.reauthorizationFailedEvent += ReauthorizationFail; 

		FacebookManager.graphRequestCompletedEvent += GraphRequestResult; 
		FacebookManager.graphRequestFailedEvent += GraphRequestFail;
		
		FacebookAndroid.init(false);
		CheckFacebookStage();
		
	}
	
	#endregion
	#region change of state and queue action
	
	
	/// <summary>
	/// Requests equal to the current state are ignored, so a state's side effects such as login or
	/// fetches are not repeated.
	/// </summary>
	public void ChangeState(FacebookState stateToChange){
		if(stateToChange != _currentState){
                bool canChange = true;
          
                // Leaving GetFriends is refused until both the player info and the
                // friends-with-game list exist, so a request to switch state is silently dropped
                // while friend data is still arriving. A failed fetch may still leave for NoInternet
                // or Unavaliable, which set up the player-only list.
                switch(_currentState)
                {
                    case FacebookState.LogIn:
                        break;
                    case FacebookState.GettingPermission:
                        break;
                    case FacebookState.GetFriends:
						if( stateToChange != FacebookState.NoInternet && stateToChange != FacebookState.Unavaliable && (_friendsWithGame == null || _playerInfo == null))
						{
							//friends didn't arrive yet
							canChange = false;
						}
						break;
                    case FacebookState.Avaliable:
                        break;
                    case FacebookState.NoInternet:
                        break;
					default:
						break;
                }
               
                if(canChange)
                {
                    switch(stateToChange)
                    {
                        case FacebookState.LogIn:
						
                            // Login is only attempted when the network is reachable. The
                            // session-opened or login-failed event then leads back to
                            // CheckFacebookStage.
                            if(Application.internetReachability != NetworkReachability.NotReachable )
                            {
								if(SocialManager.Instance.IsAmazonPlatform )
								{
                                	FacebookAndroid.login();
								}
								else
								{
									FacebookAndroid.loginWithReadPermissions(new string[]{"email","user_birthday" ,"friends_games_activity"});
								}
                            }
							else
							{
								PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("NoConnection") , 
				                                              LocaleManager.GetString("NoConnectionMessage"), 
				                                              LocaleManager.GetString("ok"),null,string.Empty);
								// No login was started, so the state stays as it was.
								return;
							}
                            break;
                        case FacebookState.GettingPermission:
                            string[] permisions = new string[]{"publish_actions" , "publish_stream"};
                            // The outcome arrives through ReauthorizationSucess, which moves to
                            // GetFriends, or through ReauthorizationFail.
                            FacebookAndroid.reauthorizeWithPublishPermissions(permisions,FacebookSessionDefaultAudience.Friends);
                            break;
                        case FacebookState.GetFriends:
                            // Player and friend info arrive in two separate callbacks. Leaving
                            // GetFriends for Avaliable waits until both _playerInfo and
                            // _friendsWithGame are set.
                            Facebook.instance.getPlayerAndFriendsInfo(
								new Action<string,object>(infoRecievedPlayer),
								new Action<string,object>(infoRecievedFriends)
							);
                            break;
                        case FacebookState.Avaliable:
							
							// FriendInfo does not override equality, so Contains compares
							// references and the player's object is added only once. The sort then
							// places it by score.
							if(!_friendsWithGame.Contains(_playerInfo)){
								_friendsWithGame.Add(_playerInfo);
							}
							_friendsWithGame.Sort(new SortFriendInfos());
													
							
                            break;
                       case FacebookState.NoInternet:
							SetupOnlyPlayer();

                            break;
						case FacebookState.Unavaliable:
							SetupOnlyPlayer();
						break;
					default:
						break;
                    }
                    // The state is recorded only after the entry work above, so code run from that
                    // work still sees the previous state.
                    _currentState = stateToChange;
                }
				
		}
	}
	
	
	#endregion
	
	#region handling facebook events
	
	
	/// <summary>
	/// Shows a failure popup and re-evaluates the session, which usually lands in Unavaliable or
	/// NoInternet. It then tells listeners that friends could not be retrieved.
	/// </summary>
	public void FacebookLoginFailed(P31Error error)
    {
		PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("LoginFailedTitle") , 
				                                              LocaleManager.GetString("LoginFailed"), 
				                                              LocaleManager.GetString("ok"),null,string.Empty);
		
		CheckFacebookStage();
		if(FriendsRetrivedError != null){ FriendsRetrivedError(); }
	}
	
	public void FacebookLoggedIn()
    {
         CheckFacebookStage();
    }
	
	private void ReauthorizationSucess()
    {
        Debug.Log("fb available");
		CheckEverConnected();	
		//Update State On permissions recieved
		ChangeState(FacebookState.GetFriends);
    }
	
	/// <summary>
	/// One-time first-connection reward: 200 currency is added, MoneyAdded is raised and the save
	/// is written. The flag it sets stops the reward from repeating and also changes how
	/// CheckFacebookStage treats missing permissions.
	/// </summary>
	private void CheckEverConnected(){
		//first time connected, therefore give it the gold!
		if(!PlayerSaveUtil.Instance.PlayerEverConnectedToFace)
		{
			AnaliticsManager.Instance.RegisterFacebookLogin();
		
			PlayerSaveUtil.Instance.PlayerEverConnectedToFace = true;
			PlayerSaveUtil.Instance.Wallet.SetCurrency(PlayerSaveUtil.Instance.Wallet.PlayerCurrency + 200);
			if(MoneyAdded != null)
			{
				MoneyAdded();
			}
			PlayerSaveUtil.Instance.Save();
		}
	}
	
	/// <summary>
	/// A refused permission request still counts as the first connection and re-evaluates the
	/// stage. Queued actions are discarded so they do not run on a later Avaliable.
	/// </summary>
	private void ReauthorizationFail(P31Error error)
    {
        Debug.Log("fb available");
        CheckEverConnected();
		CheckFacebookStage();
		_actionQueue.Clear();
    }
	
	private void GraphRequestResult(object Result)
    {
    }
     
    private void GraphRequestFail(P31Error error)
    {
         Debug.Log("Graph failed, cause: " + error.message);
    }
     
    private void scoresSubmited(string error, object result)
    {
        if(error != null)
        {
          Debug.Log("error posting score: " + error);
        }
    }
	
	/// <summary>
	/// Player info is built from scratch on every successful fetch and marked as the player, so it
	/// is never matched against the friend entries. A failed fetch logs out and checks the session
	/// again, as a failed friends fetch does.
	/// </summary>
	private void infoRecievedPlayer(string error , object result)
	{
		if(error != null)
        {
			if(FriendsRetrivedError != null){ FriendsRetrivedError(); }
			FacebookAndroid.logout();
			CheckFacebookStage();
        }
        else
        {
			_playerInfo = new FriendInfo();
			_playerInfo.IsPlayer = true;
			// The result may be a list or a dictionary, so both iterators are tried on the same
			// object.
			FacebookResultIterator.TryToIterateList(result , ref _playerInfo , false);
			FacebookResultIterator.TryToIterateDictionary(result , ref _playerInfo , false);
        }
	}	

	/// <summary>
	/// On error, listeners are notified, the session is logged out and the stage is rechecked,
	/// which normally ends in Unavaliable with the player-only list. On success the friends list is
	/// reset and a score request follows.
	/// </summary>
	private void infoRecievedFriends(string error , object result)
	{
        if(error != null)
        {
			Debug.Log("FacebookLog: info friends recieved error: "+error);
			
			if(FriendsRetrivedError != null){ FriendsRetrivedError(); }
			FacebookAndroid.logout();
			CheckFacebookStage();
			
			
        }
        else
        {
			Debug.Log("FacebookLog: got friends, will build list!");
			
			if(_allFriends != null){ _allFriends.Clear(); }
			else{ _allFriends = new List<FriendInfo>(); }
			
			FriendInfo player = null;
			
			FacebookResultIterator.TryToIterateList(result , ref player , false);
			FacebookResultIterator.TryToIterateDictionary(result , ref player , false);
			
			Facebook.instance.getPlayerAndFriendsScores(ScoresRecieved);
        }
	}
	
	/// <summary>
	/// The friend list is rebuilt even when the score request fails, so the fetch always reaches
	/// CheckFacebookStage and can leave GetFriends.
	/// </summary>
	private void ScoresRecieved(string error , object result){
		if(error != null)
        {
          Debug.Log("scoreRecieved error: " + error);
        }
        else
        {
			FacebookResultIterator.ResetIterator();
			FacebookResultIterator.TryToIterateListForScore(result);
			FacebookResultIterator.TryToIterateDictionaryForScore(result);
		}
		
		SelectPlayersThatPlayedTheGame();
	}
	
	/// <summary>
	/// Reuses any existing player entry, including one filled from Facebook. Otherwise it builds a
	/// local entry from the saved best record. Its empty PhotoURL makes GetPhoto skip the download.
	/// </summary>
	private void SetupOnlyPlayer(){
		if(_friendsWithGame == null){
			_friendsWithGame = new List<FriendInfo>();
		}else{
			_friendsWithGame.Clear();
		}
			
		//get player info from save
		if(_playerInfo == null){
			_playerInfo = new FriendInfo();
			_playerInfo.IsPlayer = true;
			_playerInfo.PlayThisGame = true;
			_playerInfo.Score = PlayerSaveUtil.Instance.PlayerBestRecord;
			_playerInfo.PhotoURL = string.Empty;
			_playerInfo.Name = LocaleManager.GetString("Player");
            
		}
		_friendsWithGame.Add(_playerInfo);
	}
	
	/// <summary>
	/// Keeps only friends flagged PlayThisGame, sorts them by score from highest to lowest, then
	/// rechecks the stage. During GetFriends that recheck leads to Avaliable, where the player is
	/// added.
	/// </summary>
	private void SelectPlayersThatPlayedTheGame(){
		
		if(_friendsWithGame == null){
			_friendsWithGame = new List<FriendInfo>();
		}else{
			_friendsWithGame.Clear();
		}
		
		
		
		foreach(FriendInfo info in _allFriends){
			if(info.PlayThisGame ){
				_friendsWithGame.Add(info);
			}
		}
		
		_friendsWithGame.Sort(new SortFriendInfos());
		
		CheckFacebookStage();
	}
	
	#endregion
	#region FacebookInterface
	
	/// <summary>
	/// Queued actions run from UpdateActionQueue, only in the Avaliable state and only while no
	/// game is running.
	/// </summary>
	public void AddActionToQueue(Action methodToAdd){
		if(_actionQueue == null){
			_actionQueue = new List<Action>();
		}
		_actionQueue.Add(methodToAdd);
	}
	
	
	/// <summary>
	/// Opens the platform's feed dialog with a fixed name and the given text. Nothing here tracks
	/// the result.
	/// </summary>
	public void PostMessage(string message){
		Dictionary<string,string> parameters;
		
		parameters = new Dictionary<string, string>()
		{
			{ "name", "Kill All Zombies!" },
			{ "message", message }
			};
		FacebookAndroid.showDialog("stream.publish",parameters);		
    }
	
	/// <summary>
	/// The score is sent to the server only while Facebook is available (GetFriends included, when
	/// the fetched scores send back a higher local best), but the local list is always updated
	/// and re-sorted, so offline leaderboards still show the new score.
	/// </summary>
	public void SubmitScore(int score){
		Debug.Log("trying to post score");
		
		if(IsFacebookAvaliable()){
			Dictionary<string,object> score_params = new Dictionary<string,object>();			
			score_params.Add("score",score.ToString());
			
			Facebook.instance.graphRequest("me/scores", HTTPVerb.POST,score_params, scoresSubmited);
			Debug.Log("posted: "+score.ToString());
		}
		
		// Every entry flagged IsPlayer gets the new score, and re-sorting keeps the descending
		// order that the lookups below rely on.
		if(_friendsWithGame != null){
			
			foreach(FriendInfo info in _friendsWithGame){
				if(info.IsPlayer){
					info.Score = score;
				}
				
			}
			_friendsWithGame.Sort(new SortFriendInfos());
		}
	}
	
	//get the best friends to visualize on the gameoversreen
	public FriendInfo GetPreviousFriendAtScore(int currentScore){
		
		FriendInfo result = null;
		
		for(int i = 0; i < _friendsWithGame.Count;i++	){
			FriendInfo info = _friendsWithGame[i];
			
			if(info != null && info.Score < currentScore)
			{
				
				result = info;
				
				if(result.PhotoTexture == null){
					StartCoroutine(GetPhoto(result));
				}
				
				break;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Scans from the lowest score upward, so it returns the smallest score strictly above the
	/// current one: with 300, 200, 100 and current 150 it returns 200. It returns null when nobody
	/// is ahead.
	/// </summary>
	public FriendInfo GetNextFriendToBeat(int currentScore){
		FriendInfo result = null;
		
		 for(int i = _friendsWithGame.Count - 1; i >= 0 ; i--	){
			FriendInfo info = _friendsWithGame[i];
			if(info != null && info.Score > currentScore)
			{
				
				result = info;
				
				if(result.PhotoTexture == null){
					StartCoroutine(GetPhoto(result));
				}
				
				break;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Chains GetNextFriendToBeat from 0, each time starting from the last score found. With 300,
	/// 200, 100 and preloads 2 it loads the photos for 100 and then 200. It stops early when no
	/// higher score remains.
	/// </summary>
	public void PreloadPhotosForThisRun(int preloads){
		
		//preloads photos from ehat will be available to user
		if(_currentState == FacebookState.Avaliable){
			
			
			int currentScore = 0;
			
			
			for(int i = 0; i < preloads ;i++	){
				FriendInfo info = SocialManager.Instance.FacebookConnectionManager.GetNextFriendToBeat(currentScore);
			
				if(info != null)
				{
					if(info.PhotoTexture == null){
						StartCoroutine(GetPhoto(info));
					}
					currentScore = info.Score;

				}else{
					break;
				}
		}
		
		}
	}
	
	//loads all photos we have from the friends list at this time
	public void LoadFacebookPhotos(){
		if(_friendsWithGame != null){
			foreach(FriendInfo info in _friendsWithGame){
			
				if(info.PhotoTexture == null){
					StartCoroutine(GetPhoto(info));
				}
			}
		}
	}
	
	/// <summary>
	/// Does nothing when offline or when the URL is empty. Otherwise the texture is assigned only
	/// after the download finishes, so PhotoTexture stays null until then.
	/// </summary>
	public IEnumerator GetPhoto(FriendInfo info)
	{
		if(Application.internetReachability != NetworkReachability.NotReachable)
         {
			if(info.PhotoURL != string.Empty ){
				
				WWW textureFromNet = new WWW( info.PhotoURL);
				yield return textureFromNet; // wait for download
				
				info.PhotoTexture = textureFromNet.texture;
			}
			else
			{
				yield return null;
			}
		}
	}
	
	#endregion
}


/// <summary>
/// Sorts in descending order by score. Compare(50, 120) returns 1, so 120 comes first, and equal
/// scores compare as 0.
/// </summary>
internal class SortFriendInfos : IComparer<FriendInfo>
{
        public int Compare(FriendInfo a,FriendInfo b)
        {
                int x, y;

				x = a.Score;
				y = b.Score;
				
                if(x < y)
                {
                    return 1;
                }
                if(x > y)
                {
                    return -1;
                }
                return 0;
        }
}
/// <summary>
/// Plain data for one leaderboard entry, either a friend or the player. PhotoTexture stays null
/// until GetPhoto finishes a download and goes back to null after UnloadPhotos.
/// </summary>
public class FriendInfo{
	
	private bool _isPlayer = false;
	private bool _playThisGame = false;
	
	private int _score = 0;
	
	private Texture2D _photoTexture = null;
	private string _photoURL;
	
	private string _name;
	private string _facebookID;
		
	//player info;
	
	public bool IsPlayer{
		get {return _isPlayer;}
		set {_isPlayer = value;}
	}
	
	public bool PlayThisGame{
		get {return _playThisGame;}
		set {_playThisGame = value;}
	}
	
	public int Score{
		get {return _score;}
		set {_score = value;}
	}
	public Texture2D PhotoTexture{
		get {return _photoTexture;}
		set {_photoTexture = value;}
	}
	public string PhotoURL{
		get {return _photoURL;}
		set {_photoURL = value;}
	}
	public string Name{
		get {return _name;}
		set {_name = value;}
	}
	public string FacebookID{
		get {return _facebookID;}
		set {_facebookID = value;}
	}
	public FriendInfo(){}
}
