/*
 * Builds and runs the store screen. Each category tab clears the scrolling list and refills it
 * with a header and one card per item, chained downward from just below the top alert bar.
 * Purchases are routed by item kind: bank items go to real-money billing, while other items are
 * paid from the wallet or, when the wallet is short, lead to an upsell. The currency label is then
 * refreshed, either directly or through the PurchaseCompleteAndroid event. Start sizes the list's
 * clip area between the two alert bars after a short wait and then opens the vehicle list, and
 * OnDestroy removes the handlers registered here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoreManager : MonoBehaviour {	
	
	public UICheckbox _vehicleButton;
	public UICheckbox _boostButton;
	public UICheckbox _coinButton;
	public UICheckbox _bankButton;
	
	public UITiledSprite _topAlertBar;
	public UITiledSprite _bottomAlertBar;
	
	public UIPanel _storeListPanel;
	public UILabel _currencyLabel;
	
	public GameObject _storeListNode;
	private float _cardsYOffset;
	/// <summary>
	/// Every header and card currently in the list, in creation order. SmoothCardsWhenExpanding
	/// uses these indices to decide which entries to shift.
	/// </summary>
	private ArrayList _instancedCards;
	
	//prefab for every different store item
	public GameObject _cathegoryPrefab;
	public GameObject _storeCardPrefab;
	public GameObject _sponsorCardPrefab;
	
	private UIScrollBar _list;	
	/// <summary>
	/// Height already used below the header. Each placed card goes this far down from the header,
	/// and then its own height is added.
	/// </summary>
	private float _spawnHeighOnList;
	/// <summary>
	/// Position of the current header; it is the origin for placing cards.
	/// </summary>
	private Vector3 _cathegoryInstancePosition;
	
	public int _vehicleUpgradeMaxLevel = 6;
	
	public int VehicleUpgradeMaxLevel {get {return _vehicleUpgradeMaxLevel;}}
	
	#region drawInstantiation
	
	/// <summary>
	/// Destroys the entries from last to first. Sponsor cards pass their item to
	/// SaveSponsorConsumed before they go, and the used height restarts at zero.
	/// </summary>
	void ClearStoreList()
	{
		if (_instancedCards!=null && _instancedCards.Count > 0)
		{
			for(int i = _instancedCards.Count; i>0 ; i--)
			{
				GameObject currentCardNode = _instancedCards[i-1] as GameObject ;
				SponsorController sponsor = currentCardNode.GetComponent<SponsorController>() ;
				
				if( sponsor != null )
				{
					PlayerSaveUtil.Instance.SaveSponsorConsumed(sponsor.Item) ;
				}
				
				Destroy(currentCardNode.gameObject);
				_spawnHeighOnList = 0f;
			}
			_instancedCards.Clear();
		}
	}
	
	GameObject InstantiateStorePrefab(GameObject prefab)
	{
		// Setting the parent keeps the world transform and so can change the local scale; the
		// prefab's scale is restored right after.
		GameObject instance = (GameObject)Instantiate(prefab);
		Vector3 origScale = instance.transform.localScale;
		instance.transform.parent = _storeListNode.transform;
		instance.transform.localScale = origScale;
		
		CardController cardController = instance.GetComponent<CardController>() ;
		
		// Only instances with a CardController are placed. With the header at y=100 and 60 already
		// used, a card 40 tall lands at y=40, and the used height becomes 100.
		if (cardController != null)
		{
			UITiledSprite backgroundSprite = (UITiledSprite)cardController.BackgroundImage;
			float spriteheigh = backgroundSprite.transform.localScale.y;
			instance.transform.localPosition = new Vector3(_cathegoryInstancePosition.x, (_cathegoryInstancePosition.y - _spawnHeighOnList), _cathegoryInstancePosition.z);
			_spawnHeighOnList += spriteheigh;
		}
		
		return instance;
	}
	
	
	IEnumerator WaitForAnchorArrangementComplete() 
	{
		_storeListPanel.enabled = false;
		yield return new WaitForSeconds(0.2f);
		_storeListPanel.enabled = true;
	}
	
	/// <summary>
	/// Subscribes the label refresh before asking for an upsell of amount 0. UpdateLabelAndroid
	/// unsubscribes itself once a purchase completes.
	/// </summary>
	public void UpsellClicked()
	{
		IAPManager.Instance.PurchaseCompleteAndroid += UpdateLabelAndroid;
		IAPManager.Instance.AskForUpsell(0);
	}
	
	/// <summary>
	/// Does nothing and returns null until Start has created the list.
	/// </summary>
	GameObject CreateCathegory(string cathegoryName)
	{
		GameObject instance = null;
		
		if (_instancedCards != null)
		{
			instance = InstantiateStorePrefab(_cathegoryPrefab);
			_instancedCards.Add(instance);
			
			//settting the anchor value
			instance.GetComponentInChildren<UITiledSprite>().pivot = UIWidget.Pivot.Top;	//set pivot to top
			// The header's own height counts as used, so the first card starts below it.
			_spawnHeighOnList += instance.GetComponentInChildren<UITiledSprite>().transform.localScale.y;
			
			instance.GetComponentInChildren<UILabel>().text = cathegoryName;
			
			// Places the header at the top bar's y, minus the bar's height, minus half the
			// header's height. A bar at y=300 and 20 tall, with a header 40 tall, gives y=260.
			instance.transform.localPosition = new Vector3(_topAlertBar.transform.localPosition.x,
				_topAlertBar.transform.localPosition.y
				- _topAlertBar.transform.localScale.y	// go down this amount
				- (instance.GetComponentInChildren<UITiledSprite>().transform.localScale.y/2), // and this amount more
				_topAlertBar.transform.localPosition.z);
			
			_cathegoryInstancePosition = instance.transform.localPosition;
			
		}
		
		return instance;
	}
	
	/// <summary>
	/// Shifts entries fromCard to toCard-1 by amount. The amount is negated when the expanding card
	/// lies before the range, so when card 2 grows by 30, cards 3 onward move by -30.
	/// </summary>
	void MoveAllCardsBy(int cardIndex, float amount, int fromCard, int toCard)
	{
		for (int i = fromCard; i< toCard; i++)
		{
			float finalAmount = (cardIndex < fromCard)? (amount * -1):amount;
			GameObject cardToMove = _instancedCards[i] as GameObject;
			cardToMove.transform.localPosition = new Vector3(cardToMove.transform.localPosition.x, cardToMove.transform.localPosition.y + finalAmount, cardToMove.transform.localPosition.z);
		}
	}
	
	public void SmoothCardsWhenExpanding(CardController cardExpanding, float expandedAmount)
	{
		// A card that is not in the list is ignored.
		if(_instancedCards.Contains(cardExpanding.gameObject))
		{
			int index = _instancedCards.IndexOf(cardExpanding.gameObject);
			
			// When the last entry expands and the list has more than two entries, every earlier
			// entry moves up by the amount instead.
			if (index == (_instancedCards.Count - 1) && _instancedCards.Count > 2)
			{
				MoveAllCardsBy(index, expandedAmount, 0, (_instancedCards.Count - 1));
			}
			else
			{
				MoveAllCardsBy(index, expandedAmount, (index + 1), _instancedCards.Count);
			}
		}
	}
	
	/// <summary>
	/// Creates the card, child of vehicle headline, and fill it with the selected card size & info
	/// </summary>
	CardController CreateCard(StoreItem currentItem, CardController lastCardController, GameObject cathegoryInstance, bool firstItem)
	{
		// The first card attaches to the header's sprite and each later card to the previous one,
		// so the cards chain downward. Nothing is made before Start creates the list.
		if (_instancedCards != null)
		{
			//instance the prefab
			GameObject instance = InstantiateStorePrefab(_storeCardPrefab);
			_instancedCards.Add(instance);
			
			CardController newCardController = instance.GetComponent<CardController>();
			newCardController.TargetStoreController = this;
			newCardController.SetUpCard(currentItem);
			//settting the anchor value
			
			if (!firstItem)
			{
				newCardController.AttachThisToPreviousCard(lastCardController);
			}
			else
			{
				newCardController.AttachThisToPreviousCard(cathegoryInstance.GetComponentInChildren<UITiledSprite>());
			}
		
			
			return newCardController;
		}
		
		return null;
	}
	
	/// <summary>
	/// Creates the card, child of vehicle headline
	/// </summary>
	SponsorController CreateCard(SponsorItem currentItem, SponsorController lastCardController, GameObject cathegoryInstance, bool firstItem)
	{
		// Chains cards exactly like the store-card overload but uses the sponsor prefab. No store
		// controller is set on these cards.
		if (_instancedCards != null)
		{
			//instance the prefab
			GameObject instance = InstantiateStorePrefab(_sponsorCardPrefab);
			_instancedCards.Add(instance);
			
            SponsorController newCardController = instance.GetComponent<SponsorController>();
			newCardController.SetUpCard(currentItem);
			//settting the anchor value
			
			if (!firstItem)
			{
				newCardController.AttachThisToPreviousCard(lastCardController);
			}
			else
			{
				newCardController.AttachThisToPreviousCard(cathegoryInstance.GetComponentInChildren<UITiledSprite>());
			}
		
			
			return newCardController;
		}
		
		return null;
	}
	
	/// <summary>
	/// Disables the panel while rebuilding and clears the previous list. When asked, it puts the
	/// active special offer first. A null array still gets a lone header, but an empty array with
	/// no offer gets nothing.
	/// </summary>
	void CreateList(StoreItem[] list, string cathegoryName, bool includeSpecialOffer = false)	//uses the item title
	{
		_storeListPanel.enabled = false;
		
		
		CardController lastCard = null;
		GameObject cathegoryInstance = null;
		
		ClearStoreList();
		
		if (list != null)
		{
			List<StoreItem> itens = new List<StoreItem>();
			
			if(includeSpecialOffer && SpecialOfferManager.Instance.ActiveSpecialOffer != null)
			{
				itens.Add(SpecialOfferManager.Instance.ActiveSpecialOffer.StoreItemProduct);
			}
			
			for (int i = 0; i < list.Length; i++)
			{
				itens.Add(list[i]);
			}
			
			for (int i = 0; i < itens.Count; i++) 
			{
				if(i == 0){
					cathegoryInstance = CreateCathegory(cathegoryName);
				}
				lastCard = CreateCard(itens[i], lastCard, cathegoryInstance, (i==0));
			}
		}
		else
		{		
			cathegoryInstance = CreateCathegory(cathegoryName);
		}
		
		_storeListPanel.enabled = true;
	}
	
	void CreateList(SponsorItem[] list, string cathegoryName, bool includeSpecialOffer = false)	//uses the item title
	{
		_storeListPanel.enabled = false;
		
		
		SponsorController lastCard = null;
		GameObject cathegoryInstance = null;
		
		ClearStoreList();
		
		if (list != null)
		{
			StoreItem specialOffer = null ;
			
			if(includeSpecialOffer && SpecialOfferManager.Instance.ActiveSpecialOffer != null)
			{
				specialOffer = SpecialOfferManager.Instance.ActiveSpecialOffer.StoreItemProduct;
			}
			
			bool isTheFirst = true ;
			for (int i = 0; i < list.Length; i++)
			{	
				if(i == 0){
					cathegoryInstance = CreateCathegory(cathegoryName);
				}
				
				// Restores this sponsor's consumed state before the check below reads it.
				PlayerSaveUtil.Instance.LoadSponsorConsumed(list[i]) ;
				
				CardController newCard = null ;
				// On Amazon, when a no-ads item exists and the player lacks the no-ads boost, that
				// item leads the list. A SponsorController made only to carry its background lets
				// the next sponsor card attach below it. Like the special offer, it appears only
				// when the sponsor list is non-empty.
				if( SocialManager.Instance.IsAmazonPlatform && i == 0 && StoreItemManager.Instance.ItemDatabase.NoAdsItem != null
					&& !PlayerSaveUtil.Instance.NoAdsBoost )
				{
					Debug.Log("attatching no ads");
					newCard = CreateCard(StoreItemManager.Instance.ItemDatabase.NoAdsItem, null, cathegoryInstance, isTheFirst);
					isTheFirst = false ;
					lastCard = new SponsorController() ;
					lastCard.BackgroundImage = newCard.BackgroundImage;
				}
				
				// The special offer comes next, chained after the no-ads card when there is one.
				if(i == 0 && SpecialOfferManager.Instance.HasActiveOffer )
				{
					Debug.Log("attatching special offer");
					newCard = CreateCard(specialOffer, newCard, cathegoryInstance, isTheFirst);
					isTheFirst = false ;
					lastCard = new SponsorController() ;
					lastCard.BackgroundImage = newCard.BackgroundImage;
				}
				
				// Consumed sponsors get no card. AdColony and Vungle sponsors appear only while
				// their network reports an ad available.
				if(!list[i].Consumed)
				{
					
					if((list[i].SponsorType != SponsorItem.SponsorsType.AdColony || AdColony.IsV4VCAvailable()) && 
						(list[i].SponsorType != SponsorItem.SponsorsType.Vungle || Vungle.isAdvertAvailable()) )
					{
						Debug.Log("attatching the rest");
						lastCard = CreateCard(list[i], lastCard, cathegoryInstance, isTheFirst);
						isTheFirst = false ;
					}
				}
			}
		}
		else
		{		
			cathegoryInstance = CreateCathegory(cathegoryName);
		}
		
		_storeListPanel.enabled = true;
	}
	
	#endregion
	
	
	#region StoreButtonsFunctions
	
	/// <summary>
	/// Each tab switch marks its checkbox and rebuilds the list from the matching database array.
	/// Only the coin list adds the special offer.
	/// </summary>
	public void SwitchToBoostList()
	{
		_boostButton.isChecked = true;
		CreateList(StoreItemManager.Instance.ItemDatabase.BoostItens, LocaleManager.GetString("categoryBoost"));
	}
	
	public void SwitchToVehicleList()
	{
		_vehicleButton.isChecked = true;
		CreateList(StoreItemManager.Instance.ItemDatabase.VehicleItens, LocaleManager.GetString("categoryVehicle"));
	}
	
	public void SwitchToBankList()
	{
		_bankButton.isChecked = true;
		AnaliticsManager.Instance.RegisterBankPressed();
		CreateList(StoreItemManager.Instance.ItemDatabase.BankItens, LocaleManager.GetString("categoryBank"));
	}	
	
	public void SwitchToGetCoinList()
	{
		_coinButton.isChecked = true;
		CreateList(StoreItemManager.Instance.ItemDatabase.SponsorItens, LocaleManager.GetString("categoryCoin"), true);
		AnaliticsManager.Instance.RegisterShowOfferPressed();
	}
	
	/// <summary>
	/// Reports this situation to the suggestion system before going back one screen.
	/// </summary>
	public void CloseStore()
	{
		SuggestedItemManager.Instance.NotifyTrigger("InterestitialNotSpending");
		ScreenFlowRecorder.Instance.GoBackALevel();
	}
	
	#endregion
	
	/// <summary>
	/// Shows the wallet with group separators (12345 becomes 12,345 where commas group digits) and
	/// then unsubscribes. Each subscription therefore refreshes the label once.
	/// </summary>
	public void UpdateLabelAndroid()
	{
		_currencyLabel.text = PlayerSaveUtil.Instance.Wallet.PlayerCurrency.ToString("#,##0");
		IAPManager.Instance.PurchaseCompleteAndroid -= UpdateLabelAndroid;
	}
	
	public void SponsorMoneyRecieved()
	{
			PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("SponsorCurrencyTitle"), LocaleManager.GetString("SponsorCurrency") + LocaleManager.GetString("SponsorCurrencyCoins"), LocaleManager.GetString("ok"),null,string.Empty );		
			
			_currencyLabel.text = PlayerSaveUtil.Instance.Wallet.PlayerCurrency.ToString("#,##0");
	}
	
	public void PerformStoreCardPurchase(StoreItem itemToBuy)
	{
		StoreItemVehicle vehicleItem = itemToBuy as StoreItemVehicle;
		StoreItemBank bankItem = itemToBuy as StoreItemBank;
		StoreItemBoost boostItem = itemToBuy as StoreItemBoost;
		
		// Bank items are bought with real money through billing. The label waits for
		// PurchaseCompleteAndroid.
		if(bankItem != null)
		{
			IAPManager.Instance.PerformPurchase(bankItem.ItemIAPProduct.ProductType, HeroWalletInfo.HeroType.None);
			IAPManager.Instance.PurchaseCompleteAndroid += UpdateLabelAndroid;
		}
		else
		{
			int debugCurrency = 0;
			int itemPriceCurrency = 0;
			if(boostItem != null)
			{
				itemPriceCurrency = boostItem.ItemPriceCurrency;
			}
			else
			{
				// Any item that is neither bank nor boost is treated as a vehicle item, priced at
				// the player's current upgrade level.
				itemPriceCurrency = vehicleItem.ItemPriceCurrency(PlayerSaveUtil.Instance.Wallet.GetVehicleUpgradeLvl(vehicleItem.VehicleType, vehicleItem.VehicleUpgradeType));	
			}
			
			debugCurrency = PlayerSaveUtil.Instance.Wallet.PlayerCurrency - itemPriceCurrency;
			
			// A price of 500 against a wallet of 300 gives -200, so an upsell for the full price
			// is offered instead of buying. An exact match gives 0 and goes through.
			if (debugCurrency < 0)
			{
				IAPManager.Instance.PurchaseCompleteAndroid += UpdateLabelAndroid;
				IAPManager.Instance.AskForUpsell(itemPriceCurrency);
			}
			else
			{
				SuggestedItemManager.Instance.NotifyTrigger("playerPurchase");	//notify player that he bought something
				AnaliticsManager.Instance.RegisterGameCurrencyItemBought(itemToBuy);
				IAPManager.Instance.ProcessStoreItemPurchase(itemToBuy);
				
				// Vehicle prices follow the upgrade level, and the purchase may change it, so
				// every card's price is refreshed.
				UpdateCardValues(); //updates all current card info (costs)
				
				if(vehicleItem != null)
				{
					// The level reported here is read after the purchase has been processed.
					AnaliticsManager.Instance.RegisterVehicleUpgrade(vehicleItem.VehicleType, PlayerSaveUtil.Instance.Wallet.GetVehicleUpgradeLvl(vehicleItem.VehicleType, vehicleItem.VehicleUpgradeType));
				}
				
				_currencyLabel.text = PlayerSaveUtil.Instance.Wallet.PlayerCurrency.ToString("#,##0");
			}
		}
	}
	
	/// <summary>
	/// Entries without a CardController are skipped.
	/// </summary>
	void UpdateCardValues()
	{
		foreach (GameObject instance in _instancedCards)
		{
			CardController cardController = instance.GetComponent<CardController>();
			if(cardController != null)
			{
				cardController.UpdateCard(cardController.Item);
			}
		}
	}
	
	IEnumerator SetStorePanelMeasures() {
		
		yield return new WaitForSeconds(0.1f); // wait for all bars to reposition and update their scale values
		
		// Clips the list from the top bar's bottom edge to the bottom bar's top edge. With the top
		// bar at 300 and 20 tall, and the bottom bar at -300 and 40 tall, the edges are 280 and
		// -260, giving size 540 and centre 10.
		float topOffset = _topAlertBar.transform.localScale.y;
		float topPos = _topAlertBar.transform.localPosition.y - topOffset;
		float bottomOffset = _bottomAlertBar.transform.localScale.y;
		float bottomPos = _bottomAlertBar.transform.localPosition.y + bottomOffset;
		
		float PanelSize = topPos - bottomPos;
		
		_storeListPanel.clipRange = new Vector4(_storeListPanel.clipRange.x, (topPos + bottomPos)/2,_storeListPanel.clipRange.z, PanelSize);
		
		SwitchToVehicleList();
	}
	
	// Use this for initialization
	void Start () 
	{
		// Must exist before any header or card is made, because the creation methods do nothing
		// without it.
		_instancedCards = new ArrayList();
		
		_currencyLabel.text = PlayerSaveUtil.Instance.Wallet.PlayerCurrency.ToString("#,##0");
		
		// The vehicle list appears only after this coroutine's 0.1 second wait.
		StartCoroutine(SetStorePanelMeasures());
		
		PlayerSaveUtil.Instance.EverEnteredShop = true ;
		
		// Registered here and unregistered in OnDestroy.
		AdsManager.Instance.TargetStoreController = this;
		AdsManager.Instance.RegisterStoreMethods();
		
		// Billing is set up on entering the store, so the first coin pack bought is not refused.
		IAPManager.Instance.StartIAP();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Unity reports the Android back button as Escape, so either one closes the store.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			CloseStore();
		}
	}
	
	void OnDestroy () 
	{
		// Undoes the registration made in Start, and the label handler of every purchase or upsell
		// that never completed.
		AdsManager.Instance.UnregisterStoreMethods();	
		// Delegate.RemoveAll drops every copy of the handler at once, however many times it was
		// added.
		IAPManager.Instance.PurchaseCompleteAndroid = (System.Action)System.Delegate.RemoveAll(IAPManager.Instance.PurchaseCompleteAndroid, new System.Action(UpdateLabelAndroid));
	}
}
