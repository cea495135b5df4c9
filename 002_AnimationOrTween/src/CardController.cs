/*
 * Builds and drives one store card in a scrolling list. TargetStoreController must be set before
 * SetUpCard runs, because vehicle cards read the store's upgrade cap. SetUpCard works out the
 * item's kind by type tests, configures labels, sprites and anchors for that kind, instantiates
 * the icon and upgrade bars, and then calls UpdateCard. The store can call UpdateCard again to
 * refresh owned counts, filled bars and price. Start points every child UIAnchor at the UI camera,
 * and Update keeps a special-offer countdown running. ButtonBuyPressed routes a buy press to the
 * offer popup, an upsell or the store's purchase.
 */
using UnityEngine;
using System;

public class CardController : MonoBehaviour
{
    /// <summary>
    /// Set only by SetUpCard from the item's runtime type. Until then it holds the enum's default
    /// value.
    /// </summary>
    StoreItem.ItemType _itemType;

    public StoreItem _item;

    //CORPO DA PRIMEIRA CAMADA DO CARD
    public UITiledSprite _iconPos;
    /// <summary>
    /// Copy of the item's CardIcon prefab, created by SetUpCard and parented next to the
    /// background.
    /// </summary>
    GameObject _iconInstance;
    public UITiledSprite _coinImage;
    /// <summary>
    /// On bank cards this shows the pack text before the coin; the second label shows the text
    /// after it.
    /// </summary>
    public UILabel _hardCurrencyText1;//texto
    public UILabel _hardCurrencyText2;//texto
    
    //VEICULO
    public GameObject _vehicleBarPrefab;
    public Transform _vehicleBarPos;

    //BUY BUTTON
    public UISprite _buyButton;
    public UISprite _buyButtonInactive;
    public BoxCollider _buyButtonCollider;
    public UILabel _buyText;

    //LABELS
    public UILabel _itemName;
    public UILabel _itemOwnedQuantity;
    public UILabel _itemDescription;
    public UILabel _itemPrice;

    public UISprite _bestDeal;
    TimeSpan _timeRemaining;
    public UISprite _backgroundImage;
    public UISprite _dealImage;
    public UISprite _saveImage;
    public UISprite _mustImage;

    /// <summary>
    /// The owning store. It supplies the upgrade cap, handles purchases and switches back to the
    /// boost list. It is injected through TargetStoreController, which has no getter.
    /// </summary>
    StoreManager _targetStoreManager;

    bool _clickedBuy;

    public UISprite BackgroundImage
    {
        get { return _backgroundImage; }
        set { _backgroundImage = value; }
    }

    public UISprite DealImage
    {
        get { return _dealImage; }
    }

    public UISprite SaveImage
    {
        get { return _saveImage; }
    }

    public UISprite MustImage
    {
        get { return _mustImage; }
    }

    public StoreItem Item
    {
        get { return _item; }
        set { _item = value; }
    }

    UIDraggablePanel _ownerDraggablePanel;
    
    /// <summary>
    /// These are locale keys, not display text; UpdateCard passes them through
    /// LocaleManager.GetString for vehicles at their cap.
    /// </summary>
    public string _maxLvlButtonText = "Max";
    public string _ownedLvlButtonText = "Owned";
    /// <summary>
    /// When set, a buy press on a bank item starts an IAP upsell instead of a normal store
    /// purchase.
    /// </summary>
    public bool _upsellProduct;

	bool _specialOfferCard;
	
    public StoreManager TargetStoreController
    {
        set { _targetStoreManager = value; }
    }

    public void SetUpCard(StoreItem item)
    {
        _item = item;

        // Each as-cast yields null when the item is not of that type. The null tests below run in
        // order, so a later match overrides an earlier one.
        StoreItemVehicle vehicleI = item as StoreItemVehicle;
        StoreItemBoost boostI = item as StoreItemBoost;
        StoreItemBank bankI = item as StoreItemBank;
		StoreItemSOPack offerI = item as StoreItemSOPack;

        if (vehicleI != null)
        {
            _itemType = StoreItem.ItemType.Vehicle;
        }
        if (boostI != null)
        {
            _itemType = StoreItem.ItemType.Boost;
        }
        if (bankI != null)
        {
            _itemType = StoreItem.ItemType.Bank;
        }
		if (offerI != null)
		{
			_itemType = StoreItem.ItemType.SpecialOfferPack;
		}

        // The boost price is written here; the owned count is filled in later by UpdateCard.
        if (_itemType == StoreItem.ItemType.Boost)
        {
            _itemOwnedQuantity.enabled = true;

            _itemPrice.text = boostI.ItemPriceCurrency.ToString();
        }

		if (_itemType == StoreItem.ItemType.SpecialOfferPack) {
            // Remaining time is the offer's expiry minus server time. The text shows total hours,
            // so 1 day 2 h 5 m 9 s reads "26h:5m:9s" after the endsIn string, with no zero
            // padding.
            _timeRemaining = SpecialOfferManager.Instance.ActiveSpecialOffer.ValidTime - DailyRewardsManager.Instance.ServerTime;
            _itemOwnedQuantity.enabled = true;
			_itemOwnedQuantity.color = Color.yellow;                               
			_itemOwnedQuantity.text = LocaleManager.GetString ("endsIn") + ((int)_timeRemaining.TotalHours).ToString()
				+ "h:" + _timeRemaining.Minutes.ToString()
				+ "m:" + _timeRemaining.Seconds.ToString() + "s";
			// Offer cards show no price. The coin and price are hidden and the button reads Open,
			// which leads to the popup in ButtonBuyPressed.
			_coinImage.gameObject.SetActive (false);
			_itemPrice.gameObject.SetActive(false);
            SaveImage.gameObject.SetActive(true);
			_buyText.text = LocaleManager.GetString("Open");
        }


        if (_itemType == StoreItem.ItemType.Vehicle)
        {
            UITiledSprite sprite = null;
            StoreItemVehicle vehicleItem = item as StoreItemVehicle;
            bool isImprovement = vehicleItem.Improvement;
            // The bar count is the smaller of the store's cap and the item's
            // GetItemPriceCurrencyNumber. With a cap of 6 and a value of 4, four bars are built.
            int maxVehicleUpgradeLvl = Mathf.Min(_targetStoreManager.VehicleUpgradeMaxLevel,
                                                                            vehicleItem.GetItemPriceCurrencyNumber());
            // Improvement items get no bars, so UpdateCard only handles their price and the
            // Owned/Max state.
            if (!isImprovement)
            {
                //Instantiate all fillBars
                for (int i = 0; i < maxVehicleUpgradeLvl; i++)
                {
                    // Each node's local scale is saved before reparenting and restored afterwards.
                    // Setting transform.parent keeps world scale, so it would otherwise change the
                    // local scale.
                    GameObject thisIsAfillBarLevel = (GameObject)Instantiate(_vehicleBarPrefab);
                    thisIsAfillBarLevel.name = "node" + i.ToString();
                    VehicleBarNodeController cursor = thisIsAfillBarLevel.GetComponent<VehicleBarNodeController>();
                    UITiledSprite whereIsMyself = cursor.EmptyBar;
                    Vector3 saveThisScale = thisIsAfillBarLevel.transform.localScale;

                    thisIsAfillBarLevel.transform.parent = _vehicleBarPos;
                    thisIsAfillBarLevel.transform.localPosition = Vector3.zero;
                    thisIsAfillBarLevel.transform.localScale = saveThisScale;


                    //attach all fillBars
                    if (i > 0)
                    {
                        // Every node after the first is chained to the previous node's empty-bar
                        // sprite, which is kept in sprite from the prior iteration.
                        cursor.AttachToNode(sprite);
                    }
                    sprite = whereIsMyself;

                    //check if fillBar needs to be filled
                    if (i < PlayerSaveUtil.Instance.Wallet.GetVehicleUpgradeLvl(vehicleItem.VehicleType, vehicleItem.VehicleUpgradeType) &&
                        i < maxVehicleUpgradeLvl)
                    {
                        cursor.FillBar();
                    }
                }
            }
        }
        else if (_itemType == StoreItem.ItemType.Bank)
        {
            // Bank cards lay out a row of the before text, the after text and a coin. The coin is
            // hidden for the no-ads product.
            _itemOwnedQuantity.enabled = false;
            _hardCurrencyText1.enabled = true;
            _hardCurrencyText2.enabled = true;
            _itemPrice.enabled = false;

            if (bankI.ItemIAPProduct.ProductType != IAPType.NoAdsBoost)
            {
                _coinImage.enabled = true;
            }
            else
            {
                _coinImage.enabled = false;
            }

            _hardCurrencyText1.text = item.CurrencyPackTextBeforeCoin;
            _hardCurrencyText2.text = item.CurrencyPackTextAfterCoin;
            // Anchors chain the row left to right: the second text sits right of the first, and
            // the coin sits right of the second. Each is pivoted left so it extends away from its
            // anchor.
            UIAnchor anchor = _hardCurrencyText2.gameObject.AddComponent<UIAnchor>();
            anchor.widgetContainer = _hardCurrencyText1;
            anchor.side = UIAnchor.Side.Right;
            anchor.relativeOffset.x = 0.1f;
            _hardCurrencyText2.pivot = UIWidget.Pivot.Left;

            // Unlike the second text, the coin's UIAnchor is fetched rather than added, so it must
            // already exist on the prefab.
            _coinImage.GetComponent<UIAnchor>().widgetContainer = _hardCurrencyText2;
            _coinImage.GetComponent<UIAnchor>().side = UIAnchor.Side.Right;
            _coinImage.GetComponent<UIAnchor>().relativeOffset.x = 0.5f;
            _coinImage.GetComponent<UIAnchor>().relativeOffset.y = -0.5f;
            _coinImage.pivot = UIWidget.Pivot.Left;

            _buyButton.enabled = true;
            _buyButtonCollider.enabled = true;
            anchor = _buyButton.transform.parent.gameObject.GetComponent<UIAnchor>();
            anchor.relativeOffset.y = 0.2f;

			_buyText.enabled = true;
			_buyText.transform.localScale = new Vector3(47f,50f,1);
            _buyText.text = LocaleManager.GetString("Buy");

            if (item.DealImage != null)
            {
                DealImage.gameObject.SetActive(true);
            }
        }
        _itemName.text = _item.ItemName;
        _itemDescription.text = _item.ItemDescription;

        // The icon is parented beside the background and anchored to _iconPos. Its scale is
        // preserved across reparenting, as with the bars.
        _iconInstance = (GameObject)Instantiate(_item.CardIcon);

        UIAnchor iconAnchor = _iconInstance.AddComponent<UIAnchor>();
        iconAnchor.widgetContainer = _iconPos;

        Vector3 saveScale = _iconInstance.transform.localScale;
        _iconInstance.transform.parent = _backgroundImage.transform.parent;
        _iconInstance.transform.localScale = saveScale;

        UpdateCard(_item);
    }

    /// <summary>
    /// Relies on _itemType set by SetUpCard. Bank and offer cards have no branch here and are left
    /// unchanged.
    /// </summary>
    public void UpdateCard(StoreItem item)
    {
        StoreItemVehicle vehicleI = item as StoreItemVehicle;
        StoreItemBoost boostI = item as StoreItemBoost;

        if (_itemType == StoreItem.ItemType.Boost)
        {
            _itemOwnedQuantity.text = LocaleManager.GetString("OwnedDescription") +
                PlayerSaveUtil.Instance.Wallet.GetBoostQuantity(boostI.BoostType).ToString();
        }
        else if (_itemType == StoreItem.ItemType.Vehicle)
        {
            StoreItemVehicle vehicleItem = item as StoreItemVehicle;
            int maxVehicleUpgradeLvl = Mathf.Min(_targetStoreManager.VehicleUpgradeMaxLevel,
                                                                            vehicleItem.GetItemPriceCurrencyNumber());

            // Bars are only filled here, never emptied, up to the player's current upgrade level.
            for (int i = 0; i < _vehicleBarPos.childCount; i++)
            {
                if (i < PlayerSaveUtil.Instance.Wallet.GetVehicleUpgradeLvl(vehicleI.VehicleType, vehicleI.VehicleUpgradeType))
                {
                    _vehicleBarPos.GetChild(i).GetComponent<VehicleBarNodeController>().FillBar();

                }
            }

            //Disable buy button after last upgrade
            if (PlayerSaveUtil.Instance.Wallet.GetVehicleUpgradeLvl(vehicleI.VehicleType, vehicleI.VehicleUpgradeType) >= maxVehicleUpgradeLvl)
            {
                // At or above the cap, the button is swapped for its inactive sprite and the price
                // and coin are hidden. The label then reads Owned for improvements or Max
                // otherwise.
                _buyButton.enabled = false;
                _buyButtonCollider.enabled = false;
                _buyButtonInactive.enabled = true;

                _itemPrice.enabled = false;
                _coinImage.enabled = false;
                if (vehicleI.Improvement)
                {
                    _buyText.text = LocaleManager.GetString(_ownedLvlButtonText);
                }
                else
                {
                    _buyText.text = LocaleManager.GetString(_maxLvlButtonText);
                }
            }
            else
            {
                // The price depends on the player's current upgrade level, which is passed to
                // ItemPriceCurrency.
                _itemPrice.text = vehicleI.ItemPriceCurrency(PlayerSaveUtil.Instance.Wallet.GetVehicleUpgradeLvl(vehicleI.VehicleType,
                                                                            vehicleI.VehicleUpgradeType)).ToString();
            }

        }
    }

    /// <summary>
    /// Stacks this card below another by anchoring its background to the other's bottom edge. Each
    /// call adds a new UIAnchor, so a card should be attached once. The header overload uses a
    /// larger gap (-0.3 instead of -0.09).
    /// </summary>
    public void AttachThisToPreviousCard(CardController spriteToAttach)
    {
        UIAnchor anchor = _backgroundImage.gameObject.AddComponent<UIAnchor>();
        anchor.widgetContainer = spriteToAttach.BackgroundImage;
        anchor.side = UIAnchor.Side.Bottom;
        anchor.relativeOffset = new Vector2(0f, -0.09f);
    }
	
	public void AttachThisToPreviousCard(SponsorController spriteToAttach)
	{
		UIAnchor anchor = _backgroundImage.gameObject.AddComponent<UIAnchor>();
		anchor.widgetContainer = spriteToAttach.BackgroundImage;
		anchor.side = UIAnchor.Side.Bottom;
		anchor.relativeOffset = new Vector2(0f, -0.09f);
	}

    public void AttachThisToPreviousCard(UITiledSprite cathegorySprite)
    {
        UIAnchor anchor = _backgroundImage.gameObject.AddComponent<UIAnchor>();
        anchor.widgetContainer = cathegorySprite;
        anchor.side = UIAnchor.Side.Bottom;
        anchor.relativeOffset = new Vector2(0f, -0.3f);
    }

    /// <summary>
    /// A special offer takes precedence over an upsell, and an upsell over a normal purchase. The
    /// Adv analytics call runs regardless of which branch was taken.
    /// </summary>
    private void ButtonBuyPressed()
    {
        _clickedBuy = true;

		if(_itemType == StoreItem.ItemType.SpecialOfferPack)
		{
			SpecialOfferPopupController.Instance.ShowPopup();
		}
        else if (_upsellProduct)
        {
            //start upsell
            StoreItemBank itemAsBank = _item as StoreItemBank;
            // Upsells apply only to bank items; for other item types this branch does nothing.
            if(itemAsBank !=null)
            {
                IAPManager.Instance.PerformUpsell(itemAsBank.ItemIAPProduct);
            }
        }
        else if (_targetStoreManager != null)
        {
            _targetStoreManager.PerformStoreCardPurchase(_item);
        }

        if (_itemType == StoreItem.ItemType.Adv)
        {
            AnaliticsManager.Instance.RegisterBannerTapped();
        }
    }

    // Use this for initialization
    void Start()
    {
        _ownerDraggablePanel = gameObject.transform.parent.GetComponent<UIDraggablePanel>();
        
        // Falls back to the main camera. Any camera whose tag contains UICamera replaces it, and
        // the last one found wins.
        Camera uiCamera = UnityEngine.Camera.mainCamera;

        foreach (Camera cam in UnityEngine.Camera.allCameras)
        {
            if (cam.tag.Contains("UICamera"))
            {
                uiCamera = cam;
            }
        }

        // Anchors added by SetUpCard get this camera only if they already exist when Start runs.
        UIAnchor[] anchorsToChange =  gameObject.GetComponentsInChildren<UIAnchor>();

        foreach (UIAnchor myAnchor in anchorsToChange)
        {
            myAnchor.uiCamera = uiCamera;
        }
    }

    // Update is called once per frame
    void Update()
    {
		if(_itemType == StoreItem.ItemType.SpecialOfferPack) {
		    // A bought offer is already released, and only the switch below applies.
		    if (SpecialOfferManager.Instance.ActiveSpecialOffer != null) {
            _timeRemaining = SpecialOfferManager.Instance.ActiveSpecialOffer.ValidTime - DailyRewardsManager.Instance.ServerTime;
            _itemOwnedQuantity.text = LocaleManager.GetString("endsIn") + ((int)_timeRemaining.TotalHours).ToString()
                + "h:" + _timeRemaining.Minutes.ToString()
                + "m:" + _timeRemaining.Seconds.ToString() + "s";
            // Seconds is the seconds component, so it becomes negative once the offer is at least
            // a second past expiry; the offer is then released with true.
            if (_timeRemaining.Seconds < 0) {
		
			SpecialOfferManager.Instance.ReleaseActiveSpecialOffer(true);
		    }
		    }
		
		    // Once the offer is released, or replaced by one whose product differs from this
		    // card's item, the store switches away to the boost list.
		    if (SpecialOfferManager.Instance.ActiveSpecialOffer == null || !SpecialOfferManager.Instance.ActiveSpecialOffer.StoreItemProduct.Equals(_item))
		    {
			    _targetStoreManager.SwitchToBoostList();
		    }
		}
    }
}
