/*
 * Sells and grants in-app products through the Amazon or the Google store, chosen by
 * SocialManager.Instance.IsAmazonPlatform. Awake subscribes to that store's events and StartIAP
 * starts billing. Store callbacks queue owned product ids in _productsInventory, and Update then
 * runs ConsumeItems, which passes each id to GoogleIAB.consumeProduct one second apart or grants
 * permanent products directly. Grants go through PurchaseSucessfull into the saved wallet.
 * PerformPurchase records the user's own buy in _currentPurchacedProduct, which lets
 * PurchaseSucessfull show a success popup only for that product and not for restored ones.
 */
using System;
using System.Linq;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class IAPManager : MonoBehaviour
{
	/// <summary>
	/// _googleProducts is the catalogue for every lookup by id or type, on Amazon too;
	/// _appleProducts is read only by GetAppleIAPOfType and CheckProductList.
	/// </summary>
	public IAPProduct[] _googleProducts;
	public IAPProduct[] _appleProducts;
	/// <summary>
	/// Product ids the store reports as owned, waiting for ConsumeItems; both store handlers check
	/// Contains before adding, so an id is queued once.
	/// </summary>
	private List<string> _productsInventory;
	/// <summary>
	/// True while a ConsumeItems coroutine runs, so Update never starts a second one.
	/// </summary>
	private bool _consumingItens;
	/// <summary>
	/// Set by onSdkAvailableEvent; until then PerformPurchase on Amazon shows the no-connection
	/// popup and sends nothing.
	/// </summary>
	private bool _amazonIAPReady;

	/// <summary>
	/// The product the user last asked to buy, kept until PurchaseSucessfull grants a product with
	/// the same Google id.
	/// </summary>
	private IAPProduct _currentPurchacedProduct;
	public IAPProduct CurrentPurchacedProduct
	{
		get
		{
			return _currentPurchacedProduct;
		}
		set
		{
			_currentPurchacedProduct = value;
		}
	}
	
    private bool _iapInitialized;
    private Action _purchaseCompleteAndroid;
    public Action PurchaseCompleteAndroid
    {
        get
        {
            return _purchaseCompleteAndroid;
        }
        set
        {
            _purchaseCompleteAndroid = value;
        }
    }
    public Action<string> _purchaseFailed;
    public Action<string> PurchaseFailed
    {
        get
        {
            return _purchaseFailed;
        }
        set
        {
            _purchaseFailed = value;
        }
    }
	
	/// <summary>
	/// _requestedList is set by CheckProductList, and ProductListFailed clears both flags;
	/// PerformPurchase and StartPendingIAP wait on the pair.
	/// </summary>
	private bool _requestedList;
	private bool _requestedListComplete;

    private int _itemToUpsellCost;
    public int ItemToUpsellCost
    {
        get 
        {
            return _itemToUpsellCost;
        }
        set
        {
            _itemToUpsellCost = value;
        }
    }

    private string _androidKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
    /// <summary>
    /// _isDestroying is static and set by OnDestroy, so once an instance is destroyed the Instance
    /// getter stops creating replacements.
    /// </summary>
    private static IAPManager _instance;
    public static bool _isDestroying = false;

    public static IAPManager Instance
    {
        get
        {
            // Lazily clones the IAP/IAPManager prefab from Resources; for an active prefab, Awake
            // runs inside Instantiate, so store events are subscribed before StartIAP is called.
            if (_instance == null && !_isDestroying)
            {
                GameObject o = Instantiate(Resources.Load("IAP/IAPManager")) as GameObject;
                _instance = o.GetComponent<IAPManager>();
                // Billing is set up at once, so a purchase made in the same call is not refused.
                _instance.StartIAP();
            }

            return _instance;
        }
    }

	public IAPProduct GetGoogleIAPOfType(IAPType type, HeroWalletInfo.HeroType heroType = HeroWalletInfo.HeroType.None)
	{
		return GetIAPOfType(_googleProducts, type, heroType);
	}

	public IAPProduct GetAppleIAPOfType(IAPType type, HeroWalletInfo.HeroType heroType = HeroWalletInfo.HeroType.None)
	{
		return GetIAPOfType(_appleProducts, type, heroType);
	}

	/// <summary>
	/// Returns the first product in list order with the given type. With HeroType.None any hero
	/// matches, otherwise the hero must match too. Returns null when nothing fits, for example
	/// IAPHero with a hero no product carries.
	/// </summary>
	public IAPProduct GetIAPOfType(IAPProduct[] list, IAPType type, HeroWalletInfo.HeroType heroType = HeroWalletInfo.HeroType.None)
	{
		IAPProduct IAPasReturn = null;

		foreach (IAPProduct p in list)
		{
			if (p.ProductType == type)
			{
                if (heroType == HeroWalletInfo.HeroType.None)
                {
					IAPasReturn = p;
					break;
				}
				else if (p.HeroType == heroType)
				{
					IAPasReturn = p;
					break;
				}
			}
		}

		return IAPasReturn;
	}

	public void PerformPurchase(IAPType type, HeroWalletInfo.HeroType heroType = HeroWalletInfo.HeroType.None)
	{
		PerformPurchase (type, heroType, null);
	}

    public void PerformPurchase(IAPProduct product)
    {
        PerformPurchase(IAPType.None, HeroWalletInfo.HeroType.None, product);
    }

	/// <summary>
	/// An explicit product wins over type and hero; with a null product it is looked up in the
	/// Google list. Offline and Amazon-not-ready both show the same no-connection popup and send no
	/// request.
	/// </summary>
	public void PerformPurchase(IAPType type, HeroWalletInfo.HeroType heroType, IAPProduct product)
	{
		bool doIAP = true;

		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
            PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("NoConnection"), LocaleManager.GetString("NoConnectionMessage"), LocaleManager.GetString("ok"), null, string.Empty);
        }
        else if(SocialManager.Instance.IsAmazonPlatform && !_amazonIAPReady)
        {
            PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("NoConnection"), LocaleManager.GetString("NoConnectionMessage"), LocaleManager.GetString("ok"), null, string.Empty);
        }
		else if(doIAP)
		{
			PopupController.Instance().CreateNoButtonPopUp(LocaleManager.GetString("ProcessingPurchaseTitle"), LocaleManager.GetString("ProcessingPurchase"));

			IAPProduct requestedProduct = product;
			if(requestedProduct == null)
				requestedProduct = GetGoogleIAPOfType(type, heroType);

			if(requestedProduct == null)
			{
                PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("MissingProductTitle"), LocaleManager.GetString("MissingProduct"), LocaleManager.GetString("OK"), null, string.Empty);

			} else
			{
				Debug.Log("will purchase: " + requestedProduct.ProductGoogleID);
				
				
				AnaliticsManager.Instance.RegisterIAPInitiated();

				// Amazon and Google both receive ProductGoogleID as the product key.
				if(SocialManager.Instance.IsAmazonPlatform)
				{
					AmazonIAP.initiatePurchaseRequest(requestedProduct.ProductGoogleID);
				}
				else
				{
					GoogleIAB.purchaseProduct(requestedProduct.ProductGoogleID);
				}

				// Recorded only after the store request is sent, so a product found missing never
				// becomes the current purchase.
				_currentPurchacedProduct = requestedProduct;
			}
		}
		else if (_requestedList && !_requestedListComplete)
		{
            PopupController.Instance().CreateNoButtonPopUp(LocaleManager.GetString("ConnectingToInternetTitle"), LocaleManager.GetString("ConnectingToInternet"));

			StartCoroutine(StartPendingIAP(type, heroType));
		}
		else
		{
            PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("StoreNotReadyTitle"), LocaleManager.GetString("StoreNotReady"), LocaleManager.GetString("ok"), gameObject, "IAPCanceledOKPressed");
        }

	}

    /// <summary>
    /// Popup button callback, reached by method name from the failure popups: passes the localized
    /// StoreNotReady text to any PurchaseFailed listener, then closes the popup.
    /// </summary>
    public void IAPCanceledOKPressed()
    {
        if(_purchaseFailed != null)
            _purchaseFailed(LocaleManager.GetString("StoreNotReady"));
        PopupController.Instance().DismissPopUp();
    }

    /// <summary>
    /// Polls once per frame while the list is requested but not complete, then retries
    /// PerformPurchase only if the list finished; if ProductListFailed cleared the flags meanwhile,
    /// the purchase is dropped.
    /// </summary>
    private IEnumerator StartPendingIAP(IAPType type, HeroWalletInfo.HeroType heroType = HeroWalletInfo.HeroType.None)
    {
		while(_requestedList && !_requestedListComplete)
			yield return null;
		
		if(_requestedList && _requestedListComplete)
			PerformPurchase(type, heroType);
	}

	void Awake()
	{
		// Kept across scene loads so the singleton and its store event subscriptions survive.
		GameObject.DontDestroyOnLoad(gameObject);
		
		_productsInventory = new List<string>();

		// Only the current platform's store events are subscribed; the other store's handlers stay
		// unattached.
		if(SocialManager.Instance.IsAmazonPlatform)
		{
			AmazonIAPManager.itemDataRequestFailedEvent 			+= itemDataRequestFailedEvent;
			AmazonIAPManager.itemDataRequestFinishedEvent 			+= itemDataRequestFinishedEvent;
			AmazonIAPManager.purchaseFailedEvent 					+= purchaseFailedEvent;
			AmazonIAPManager.purchaseSuccessfulEvent 				+= purchaseSuccessfulEvent;
			AmazonIAPManager.purchaseUpdatesRequestFailedEvent 		+= purchaseUpdatesRequestFailedEvent;
			AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent 	+= purchaseUpdatesRequestSuccessfulEvent;
			AmazonIAPManager.onSdkAvailableEvent 					+= onSdkAvailableEvent;
			AmazonIAPManager.onGetUserIdResponseEvent 				+= onGetUserIdResponseEvent;
		}
		else
		{
            Debug.Log("added iab events");
			GoogleIABManager.billingSupportedEvent 						+= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent 					+= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent				+= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent					+= queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent 	+= purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent 					+= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent 						+= purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent 				+= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent 				+= consumePurchaseFailedEvent;
		}
	}

    void Start()
    {
        StartIAP();
    }

    /// <summary>
    /// _iapInitialized is set only when a connection exists, so an offline call leaves the next one
    /// free to retry. Once it is set, later calls from Start or the Instance getter do nothing.
    /// Google waits for billingSupportedEvent before querying, while Amazon requests item data at
    /// once.
    /// </summary>
    public void StartIAP()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable && !_iapInitialized)
        {
            _iapInitialized = true;
            if(!SocialManager.Instance.IsAmazonPlatform)
            {
                GoogleIAB.init(_androidKey);
            }
            else
            {
                QueryIABs();
            }
        }
    }

    public void PurchaseSucessfull(IAPProduct product, bool registerStatistics = true)
    {
		// Compared up front on the Google id; only a match ends in the success popup, so restored
		// grants and nested pack grants stay silent.
		bool isSameProduct = (product != null) && (_currentPurchacedProduct != null) && product.ProductGoogleID.Equals(_currentPurchacedProduct.ProductGoogleID);

        Debug.Log(product);
        if (product != null)
        {
            // Coin packs add Quantity to the balance, for example 500 coins plus a Quantity of
            // 1000 leaves 1500.
            if (product.ProductType == IAPType.CoinPack1 || product.ProductType == IAPType.CoinPack2 || product.ProductType == IAPType.CoinPack3 || product.ProductType == IAPType.CoinPack4)
            {
                PlayerSaveUtil.Instance.Wallet.PlayerCurrency += product.Quantity;
            }
            else if (product.ProductType == IAPType.NoAdsBoost)
            {
                PlayerSaveUtil.Instance.NoAdsBoost = true;
            }
            else if(product.ProductType == IAPType.IAPHero)
            {
				// Analytics count a hero only when it was not yet owned and registerStatistics is
				// true; ownership is set either way, so granting an owned hero again changes
				// nothing in the wallet.
				if (!PlayerSaveUtil.Instance.Wallet.GetHeroOfType(product.HeroType).Owned && registerStatistics)
				{
					AnaliticsManager.Instance.RegisterIAPPurchased(product);
					AnaliticsManager.Instance.RegisterIAPUserProfile();
				}
				PlayerSaveUtil.Instance.Wallet.GetHeroOfType(product.HeroType).Owned = true;
            }
            else if (product.ProductType == IAPType.Shield)
            {
				// Shield and DoubleCoin count in analytics only at upgrade level zero, while each
				// grant adds one level.
				if (PlayerSaveUtil.Instance.Wallet.GetHeroOfType(product.HeroType).GetUpgradeLevel(HeroUpgrade.AttributeType.Shield) == 0 && registerStatistics)
				{
					AnaliticsManager.Instance.RegisterIAPPurchased(product);
					AnaliticsManager.Instance.RegisterIAPUserProfile();
				}
				
                PlayerSaveUtil.Instance.Wallet.GetHeroOfType(product.HeroType).AddUpgradeOfType(HeroUpgrade.AttributeType.Shield, 1);
            }
            else if (product.ProductType == IAPType.DoubleCoin)
            {
				if (PlayerSaveUtil.Instance.Wallet.GetHeroOfType(product.HeroType).GetUpgradeLevel(HeroUpgrade.AttributeType.DoubleCoin) == 0 && registerStatistics)
				{
					AnaliticsManager.Instance.RegisterIAPPurchased(product);
					AnaliticsManager.Instance.RegisterIAPUserProfile();
				}
				
                PlayerSaveUtil.Instance.Wallet.GetHeroOfType(product.HeroType).AddUpgradeOfType(HeroUpgrade.AttributeType.DoubleCoin, 1);
            } else if (product.ProductType == IAPType.Pack)
			{
				// Pack analytics are recorded once here; the included products below are granted
				// with registerStatistics false so they are not counted again.
				if (registerStatistics)
				{
					AnaliticsManager.Instance.RegisterIAPPurchased(product);
					AnaliticsManager.Instance.RegisterIAPUserProfile();
				}
				
				SpecialOfferPack foundPackByID = null;
				// The pack is matched to a SpecialOfferPack by Google id; with no match nothing
				// inside is granted, though the save and popup steps still run.
				foreach (SpecialOfferPack sop in SpecialOfferManager.Instance.SpecialOfferPacks)
				{
					if (sop.IapOfferProduct.ProductGoogleID == product.ProductGoogleID)
					{
						foundPackByID = sop;
						break;
					}
				}

				if (foundPackByID != null)
				{
					foreach (SpecialOfferProduct offerProduct in foundPackByID.ProductsIncluded)
					{
						if (offerProduct.IapIncluded != null)
						{
							// Recursive grant of an included store product, which saves on its
							// own.
							PurchaseSucessfull(offerProduct.IapIncluded, false);
						}

						if (offerProduct.StoreItenIncluded != null)
						{
							// Included store items go through ProcessStoreItemPurchase, which also
							// deducts their in-game price from the wallet.
							ProcessStoreItemPurchase(offerProduct.StoreItenIncluded);
						}
					}
				}

			}

			// Saved after every non-null grant, whether or not it was the current purchase.
			PlayerSaveUtil.Instance.Save();

			if (isSameProduct)
			{
				// Cleared before the popup so a later grant of the same id, such as a restore,
				// does not show it again.
				_currentPurchacedProduct = null;

				SuggestedItemManager.Instance.NotifyTrigger("InterestitialSpent");
				SuggestedItemManager.Instance.NotifyTrigger("mediaBrixSpentMoney");
				Debug.Log(product.ProductType);
				PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("PurchaseSucessTitle"), LocaleManager.GetString("PurchaseSucess"), LocaleManager.GetString("ok"), gameObject, "PurchaseOKPressed");
            }
        }
    }

    /// <summary>
    /// Boosts are checked first; an item that is neither a boost nor a vehicle changes nothing. The
    /// vehicle price depends on its current upgrade level, read before AddVehicleLvl raises it.
    /// </summary>
    public void ProcessStoreItemPurchase(StoreItem itemToBuy)
	{
		StoreItemVehicle vehicleItem = itemToBuy as StoreItemVehicle;
		StoreItemBoost boostItem = itemToBuy as StoreItemBoost;

		if (boostItem != null)
		{
			PlayerSaveUtil.Instance.Wallet.AddBoost(boostItem.BoostType, boostItem.Quantity);
			PlayerSaveUtil.Instance.Wallet.SetCurrency(PlayerSaveUtil.Instance.Wallet.PlayerCurrency - boostItem.ItemPriceCurrency);
		} else if (vehicleItem != null)
		{
			int itemPrice = vehicleItem.ItemPriceCurrency(PlayerSaveUtil.Instance.Wallet.GetVehicleUpgradeLvl(vehicleItem.VehicleType, vehicleItem.VehicleUpgradeType));
			
			PlayerSaveUtil.Instance.Wallet.SetCurrency(PlayerSaveUtil.Instance.Wallet.PlayerCurrency - itemPrice);
			PlayerSaveUtil.Instance.Wallet.AddVehicleLvl(vehicleItem.VehicleType, vehicleItem.VehicleUpgradeType, 1);
		}
	}
    
    /// <summary>
    /// Success popup callback: fires PurchaseCompleteAndroid if set, then closes the popup.
    /// </summary>
    public void PurchaseOKPressed()
    {
        if(_purchaseCompleteAndroid != null)
            _purchaseCompleteAndroid();
        PopupController.Instance().DismissPopUp();
    }

    /// <summary>
    /// Returns the first coin pack, in _googleProducts order, whose Quantity covers the shortfall.
    /// With cost 500 and 200 coins the shortfall is 300, so packs of 250 then 1000 return the 1000
    /// pack. If coins already cover the cost, the shortfall is zero or negative and the first coin
    /// pack is returned. Returns null when no pack is large enough.
    /// </summary>
    public IAPProduct FindClosestCurrencyPack(int cost)
    {
        int difference = cost  - PlayerSaveUtil.Instance.Wallet.PlayerCurrency;

        foreach(IAPProduct p in _googleProducts)
	    {
            if (p.ProductType == IAPType.CoinPack1 || p.ProductType == IAPType.CoinPack2 || p.ProductType == IAPType.CoinPack3 || p.ProductType == IAPType.CoinPack4)
            {
                if(p.Quantity >= difference)
                {
				    return p;
			    }
            }
	    }
	    return null;
    }

    public void AskForUpsell(int itemCost = 0)
    {
        // A cost of zero offers every card; otherwise one card shows the closest pack, which may
        // be null.
        if(itemCost == 0)
        {
            UpsellPopupController.Instance.CreateAllCardUpsellPopUp();	
        }
        else
        {
            IAPProduct upsellProduct = FindClosestCurrencyPack(itemCost);
            UpsellPopupController.Instance.CreateSingleCardUpsellPopUp(upsellProduct);
        }
    }

    public void PerformUpsell(IAPProduct upsellProduct)
    {
        PopupController.Instance().DismissPopUp();
        UpsellPopupController.Instance.StartedPerformingUpsell();
        if (upsellProduct != null)
        {
            AnaliticsManager.Instance.RegisterIAPUpsell(upsellProduct);
            // Buys by product type with HeroType.None, which GetIAPOfType resolves to the first
            // Google product of that type.
            PerformPurchase(upsellProduct.ProductType, HeroWalletInfo.HeroType.None);
        }        
    }

    public void UpsellCanceled()
    {
        if(_purchaseFailed != null)
        {
            // Listeners receive the fixed text UpsellCanceled, not a localized message.
            _purchaseFailed("UpsellCanceled");
        }
        PopupController.Instance().DismissPopUp();
    }

	private void PurchaseNotComplete(string purchaseError)
	{        
		AnaliticsManager.Instance.RegisterIAPError(purchaseError);
		
		Debug.Log("something went wrong with the purchase: " + purchaseError);

        PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("StoreNotReadyTitle"), LocaleManager.GetString("StoreNotReady"), LocaleManager.GetString("ok"), gameObject, "IAPCanceledOKPressed");
	}
	
	void PurchaseCanceled(string reason)
	{
		AnaliticsManager.Instance.RegisterIAPCanceled();
		
        PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("PurchaseCanceledTitle"), LocaleManager.GetString("PurchaseCanceled"), LocaleManager.GetString("ok"), gameObject, "IAPCanceledOKPressed");
	}
	
	public void QueryIABs()
	{
		// Every Google id is sent; on Amazon the same ids serve as SKUs.
		ArrayList itensToFetch = new ArrayList();
		foreach(IAPProduct p in _googleProducts)
			itensToFetch.Add(p.ProductGoogleID); 
		
		if(SocialManager.Instance.IsAmazonPlatform)
		{
			AmazonIAP.initiateItemDataRequest((String[])itensToFetch.ToArray(typeof(string)));
		}
		else
		{
			GoogleIAB.queryInventory((String[])itensToFetch.ToArray(typeof(string)));
		}
	}
	
	/// <summary>
	/// The index loop re-reads Count on each pass, so ids added during the one-second waits are
	/// handled too. Permanent products are granted directly; others go to GoogleIAB.consumeProduct,
	/// whose success event grants them. The list is cleared and the flag reset only after the last
	/// item.
	/// </summary>
	IEnumerator ConsumeItems()
	{
		int index = 0;
		
		while(index < _productsInventory.Count)
		{
            IAPProduct product = FindIAPById(_productsInventory[index]);
            if(product != null && product.PermanentProduct)
            {
                consumePermanentProduct(_productsInventory[index]);
            }
            else
            {
			    GoogleIAB.consumeProduct(_productsInventory[index]);
            }
			
			yield return new WaitForSeconds(1.0f);
			index ++;
		}
		
		_productsInventory.Clear();
		
		_consumingItens = false;
		
		yield return null;
	}
	
	#region Google IAP
	void billingSupportedEvent()
	{
		// Billing is ready, so the inventory is queried and already-owned products flow into
		// ConsumeItems.
		QueryIABs();
	}
	
	void billingNotSupportedEvent( string error )
	{
		Debug.Log( "billingNotSupportedEvent: " + error );
	}
	
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		Debug.Log( "queryInventorySucceededEvent" );

		foreach(GooglePurchase p in purchases)
		{
			if(!_productsInventory.Contains(p.productId))
				_productsInventory.Add(p.productId);
		}
	}
	
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
	}
	
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		// A successful purchase is not granted here; the inventory query queues it in
		// _productsInventory, and consumption then grants it.
		string[] itensToFetch = {purchase.productId};
		GoogleIAB.queryInventory(itensToFetch);
	}
	
	void purchaseFailedEvent( string error )
	{        
		Debug.Log("The error was:" + error);

        PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("PurchaseCanceledTitle"), LocaleManager.GetString("PurchaseCanceled"), LocaleManager.GetString("ok"), gameObject, "IAPCanceledOKPressed");

        // After a failure the inventory is queried again, so any product the store still reports
        // as owned is queued and granted.
        QueryIABs();
	}
	
	void queryInventoryFailedEvent( string error )
	{
		Debug.Log( "queryInventoryFailedEvent: " + error );
    }
	
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
        Debug.Log("consume sucessfull: " + purchase.productId);
		// Grants the product, then records purchase and profile analytics; an id not in
		// _googleProducts gives null and nothing is granted.
		PurchaseSucessfull( FindIAPById(purchase.productId));
		AnaliticsManager.Instance.RegisterIAPPurchased(FindIAPById(purchase.productId));
		AnaliticsManager.Instance.RegisterIAPUserProfile();
	}

    void consumePermanentProduct(string productID)
    {
        // Permanent products skip store consumption and are granted straight from the inventory.
        PurchaseSucessfull(FindIAPById(productID));
    }

	void consumePurchaseFailedEvent( string error )
	{
		Debug.Log("The error was:" + error);
	}
	#endregion
	
	#region Amazon IAP
	void itemDataRequestFailedEvent()
	{
		Debug.Log("AmazonIAPLog: itemDataRequestFailedEvent");
	}
	
	void itemDataRequestFinishedEvent( List<string> unavailableSkus, List<AmazonItem> availableItems )
	{
		Debug.Log("AmazonIAPLog: itemDataRequestFinishedEvent");
	}
	
	void purchaseSuccessfulEvent( AmazonReceipt receipt )
	{
		// On Amazon a successful purchase is granted at once, without the inventory and consume
		// step.
		PurchaseSucessfull( FindIAPById(receipt.sku));
		Debug.Log("AmazonIAPLog: purchaseSuccessfulEvent: " + receipt);
	}
	
	void purchaseUpdatesRequestFailedEvent()
	{
		Debug.Log("AmazonIAPLog: purchaseUpdatesRequestFailedEvent");
	}
	
	void purchaseUpdatesRequestSuccessfulEvent( List<string> revokedSkus, List<AmazonReceipt> purchases )
	{
		Debug.Log("AmazonIAPLog: purchase updates");
		// Receipts from a purchase-updates request are queued for ConsumeItems in the same way as
		// Google inventory.
		foreach(AmazonReceipt p in purchases)
		{
			if(!_productsInventory.Contains(p.sku))
				_productsInventory.Add(p.sku);
		}
	}
	
	void onSdkAvailableEvent( bool isTestMode )
	{
		_amazonIAPReady = true;
		Debug.Log( "AmazonIAPLog: onSdkAvailableEvent. isTestMode: " + isTestMode );
	}
	
	void onGetUserIdResponseEvent( string userId )
	{
		Debug.Log("AmazonIAPLog: onGetUserIdResponseEvent: " + userId);
	}
	#endregion
	
	void ProductListFailed(string error)
	{
        Debug.Log("something went wrong with the retriving list: " + error);
        PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("StoreNotReadyTitle"), LocaleManager.GetString("StoreNotReady"), LocaleManager.GetString("ok"), gameObject, string.Empty);
        // Both flags are cleared so CheckProductList can request the list again.
        _requestedList = false;
		_requestedListComplete = false;
	}

    public IAPProduct FindIAPByHeroType(HeroWalletInfo.HeroType type)
    {
        return null;
    }

    /// <summary>
    /// Linear search of _googleProducts by exact Google id; returns null if the id is absent.
    /// </summary>
    public IAPProduct FindIAPById(string id)
    {
        foreach (IAPProduct product in _googleProducts)
        {
            if (product.ProductGoogleID.Equals(id))
                return product;
        }

        return null;
    }

    private bool CheckProductList()
    {
        // The first online call marks the list requested; the method returns true only once the
        // list is both requested and complete and the device is online.
        if(!_requestedList && !_requestedListComplete && Application.internetReachability != NetworkReachability.NotReachable)
        {
            _requestedList = true;
            Debug.Log("Called product list");
            ArrayList itensToFetch = new ArrayList();
            foreach(IAPProduct p in _appleProducts)
            {
                itensToFetch.Add(p.ProductAppleID);   
            }
        }

        if(_requestedList && _requestedListComplete  && Application.internetReachability != NetworkReachability.NotReachable)
            return true;

        return false;
    }

	private void Update ()
	{
		// Consumption starts once anything is queued; _consumingItens keeps it to one coroutine at
		// a time.
		if(_productsInventory.Count > 0 && !_consumingItens)
		{
			_consumingItens = true;
			StartCoroutine(ConsumeItems());
		}

	}

    public void OnDestroy()
    {
        _isDestroying = true;
    }
}
