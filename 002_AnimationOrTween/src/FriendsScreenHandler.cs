/*
 * Shows either the player's friends list or prompts to connect the social account. SetUp runs as a
 * coroutine: it fits the panel's clip area between two limiters, subscribes
 * SetUpFacebookNotConnected to the connection manager's error event, then picks the loading state
 * or the not-connected prompts. The loading state queues FriendsRetrieved on the manager. When
 * FriendsRetrieved runs, it loads photos and builds the list through CreateList and CreateFriend,
 * where each entry is anchored to the one before it. OnDestroy removes the error subscription.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendsScreenHandler : MonoBehaviour {
	public GameObject _friendContainer;
	public UIPanel _friendListPanel;

	public GameObject[] _connectToWinObjects;
	public GameObject _loadingFacebookLabel;
	public GameObject _coin;
	public GameObject _connectFacebookButton;
	public GameObject _connectFacebookCenterButton;
	public GameObject _panelTopLimiter;
	public GameObject _panelBottomLimiter;


	public Color _playerInfoColor;
	public Color _lighterFriendInfoInstanceColor;
	public int _panelOffSet = - 20;


	void Start ()
	{
		StartCoroutine(SetUp());
	}

	/// <summary>
	/// Queues FriendsRetrieved to be run by the connection manager, then hides every connect prompt
	/// and shows only the loading label until results or an error arrive.
	/// </summary>
	private void SetUpFacebookFeatures ()
	{
		SocialManager.Instance.FacebookConnectionManager.AddActionToQueue(FriendsRetrieved);
		_loadingFacebookLabel.SetActive (true);
		_connectFacebookButton.SetActive (false);
		_coin.SetActive(false);
		_connectFacebookCenterButton.SetActive (false);
		foreach (GameObject objToWin in _connectToWinObjects) {
			objToWin.SetActive (false);
		}
	}

	/// <summary>
	/// Players who have never connected see the connect button, the coin and the reward objects.
	/// Players who connected before see only the centred connect button.
	/// </summary>
	private void SetUpFacebookNotConnected ()
	{
		_loadingFacebookLabel.SetActive (false);
		if (!PlayerSaveUtil.Instance.PlayerEverConnectedToFace) {
			_connectFacebookButton.SetActive (true);
			_coin.SetActive(true);
			foreach (GameObject objToWin in _connectToWinObjects) {
				objToWin.SetActive (true);
			}
		} else {
			_connectFacebookCenterButton.SetActive (true);
		}
	}

	private void FriendsRetrieved ()
	{
		_loadingFacebookLabel.SetActive (false);
		SocialManager.Instance.FacebookConnectionManager.LoadFacebookPhotos();
		CreateList ();
	}

	void Update ()
	{
		
	}

	/// <summary>
	/// With no network reachability, shows a single-button popup built from localized strings.
	/// Otherwise it sets the manager to the LogIn state and switches to the loading UI.
	/// </summary>
	private void FacebookButtonClicked ()
	{
			if (Application.internetReachability == NetworkReachability.NotReachable ) {		PopupController.Instance ().CreateSingleButtonPopUp (LocaleManager.GetString ("NoConnection"), 
                  LocaleManager.GetString ("NoConnectionMessage"), LocaleManager.GetString ("ok"), gameObject, string.Empty);			
			} else {
				Debug.Log("will start facebook");
				SocialManager.Instance.FacebookConnectionManager.ChangeState (FacebookConnectionManager.FacebookState.LogIn);
				SetUpFacebookFeatures ();
			}
	}

	private FriendInfoHandler CreateFriend (FriendInfo friend, FriendInfoHandler lastFriendAdded, int positionInList, ref FriendInfoHandler firstHandler)
	{
		// Even positions (0, 2, 4, ...) get the lighter background, which gives alternating row
		// colours.
		bool lighterColor = (positionInList % 2 == 0);
		GameObject newFriend = (GameObject)Instantiate (_friendContainer);
		newFriend.transform.parent = _friendListPanel.transform;
		newFriend.transform.localScale = _friendContainer.transform.localScale;

		FriendInfoHandler newFriendHandler = newFriend.GetComponent<FriendInfoHandler> ();
		newFriendHandler.FriendInfo = friend;
		float candidateHeight = (_friendListPanel.clipRange.w > 0) ? _friendListPanel.clipRange.w : Screen.height;
		if (firstHandler == null) {
			firstHandler = newFriendHandler;
			// The first entry starts at the top edge of the clip area (centre y plus half the
			// height), with no extra margin.
			newFriend.transform.localPosition = new Vector3 (0, _friendListPanel.clipRange.y + candidateHeight / 2, 0);
		}
		//used to paint the fetched infos in diferrent colors
		if (lighterColor) {
			newFriendHandler.Background.color = _lighterFriendInfoInstanceColor;
		}

		if (lastFriendAdded != null) {
			// Each later entry is anchored to the previous entry's background, which chains the
			// whole list to the first entry. Its position is also set to the first entry's y minus
			// positionInList entry heights.
			newFriendHandler.Anchor.enabled = true;
			newFriendHandler.Anchor.widgetContainer = lastFriendAdded.Background;
			newFriend.transform.localPosition = new Vector3 (0, firstHandler.Background.transform.position.y - newFriendHandler.Background.transform.localScale.y * positionInList, 0);

			// For the player's own entry, when all friends together are taller than the clip area,
			// the first entry (and so the anchored chain) is raised so the player's row comes up
			// into view. The lift is cut back when the list's bottom would end above the clip
			// bottom, plus the bottom limiter's height unless its pivot is Center.
			if (friend.IsPlayer) {
				float totalOfFriendsHeight = newFriendHandler.Background.transform.localScale.y * SocialManager.Instance.FacebookConnectionManager.FriendsWithGame.Count;
				if (totalOfFriendsHeight > _friendListPanel.clipRange.w) {
					float inAnchoredPosition = firstHandler.gameObject.transform.localPosition.y - newFriendHandler.Background.transform.localScale.y * positionInList; 
					float objectBottomPosition  = inAnchoredPosition  - _friendListPanel.clipRange.y;
					if(objectBottomPosition < 0){
						float objectBottomPositionCopied = objectBottomPosition  * -1;
						// Worked case: clip y = 0 and w = 400, first entry y = 200, height 50,
						// player at position 6 and 10 friends. The anchored y is -100, so the lift
						// is 100. The list bottom becomes 200 + 100 - 500 = -200, which is not
						// above the clip bottom of -200, so the first entry moves to 300 and the
						// player's row to 0.
						float textPosition = firstHandler.gameObject.transform.localPosition.y + objectBottomPositionCopied;
						textPosition -= totalOfFriendsHeight;
						if(textPosition > _friendListPanel.clipRange.y - _friendListPanel.clipRange.w/2){
							float differenceToClipRangeBottom = textPosition - (_friendListPanel.clipRange.y - _friendListPanel.clipRange.w/2);
							UIWidget.Pivot pivot = _panelBottomLimiter.GetComponent<UIWidget>().pivot;
							float limitOffset = pivot == UIWidget.Pivot.Center ? 0 : _panelBottomLimiter.transform.localScale.y;
							objectBottomPositionCopied -= differenceToClipRangeBottom + limitOffset;
						}
						firstHandler.gameObject.transform.localPosition += new Vector3 (0, objectBottomPositionCopied, 0); 
					}
				}
			}
		}
		// The player highlight colour is passed on every call; SetupContainer is the one that uses
		// it.
		newFriendHandler.SetupContainer (_playerInfoColor);
		return newFriendHandler;
	}

	private IEnumerator SetUp ()
	{
		yield return new WaitForSeconds (0.1f);
		//calculate the top, bottom and middle point based on the top and bottom limiters
		float topOffset = _panelTopLimiter.transform.localScale.y;
		float topPos = _panelTopLimiter.transform.localPosition.y - topOffset;
		float bottomOffset = _panelBottomLimiter.transform.localScale.y;
		float bottomPos = _panelBottomLimiter.transform.localPosition.y + bottomOffset;
		float PanelSize = topPos - bottomPos;
		// The absolute value is taken, so limiters placed the other way round still give a
		// positive clip height.
		if(PanelSize <0){
			PanelSize *= -1;
		}
		_friendListPanel.clipRange = new Vector4 (_friendListPanel.clipRange.x, (topPos + bottomPos) / 2, _friendListPanel.clipRange.z, PanelSize);
		// Subscribed before choosing a state, so a retrieval error after the login request still
		// switches the screen to the not-connected prompts.
		SocialManager.Instance.FacebookConnectionManager.FriendsRetrivedError += SetUpFacebookNotConnected;
		if (SocialManager.Instance.FacebookConnectionManager.IsFacebookAvaliable ()) {
			Debug.Log("facebook was available");
			SetUpFacebookFeatures ();
		} else {
			SetUpFacebookNotConnected ();
		}
	}

	/// <summary>
	/// Runs only while the panel has no children, so friends already listed are not created again.
	/// </summary>
	private void CreateList ()
	{
		if (_friendListPanel.transform.childCount == 0) {
			// The panel stays disabled while entries are instantiated and is enabled after the
			// loop.
			_friendListPanel.enabled = false;
			FriendInfoHandler lastFriend = null;
			// When the friends list is null, no entries are made, but the panel is still
			// re-enabled and the delay coroutine still runs.
			if (SocialManager.Instance.FacebookConnectionManager.FriendsWithGame != null) {
				int position = 0;
				FriendInfoHandler firstOnList = null;
				foreach (FriendInfo friend in SocialManager.Instance.FacebookConnectionManager.FriendsWithGame) {
					lastFriend = CreateFriend (friend, lastFriend, position, ref firstOnList);
					position++;
				}
			}
			_friendListPanel.enabled = true;
			StartCoroutine(WaitForAnchorArrangementComplete());
		}
	}

	/// <summary>
	/// Keeps the panel hidden for 0.2 seconds of scaled time after the build while anchored entries
	/// settle, then shows it.
	/// </summary>
	private IEnumerator WaitForAnchorArrangementComplete(){
		_friendListPanel.enabled = false;
		yield return new WaitForSeconds (0.2f);
		_friendListPanel.enabled = true;
	}

	private void OnDestroy ()
	{
		Debug.Log("destroy scene reached");
		// Removes the handler added in SetUp so the event no longer calls into this destroyed
		// component.
		SocialManager.Instance.FacebookConnectionManager.FriendsRetrivedError -= SetUpFacebookNotConnected;
		Debug.Log("and concluded.");
	}
}
