/*
 * Builds one sponsor card in the store list, sharing its layout with store cards. SetUpCard fills
 * in the localized name, description and button text from the SponsorItem. It shows a "+" reward
 * amount with a coin only when the item has a price, enables the buy button and instantiates the
 * icon. The AttachThisToPreviousCard overloads stack the card below the previous card or header.
 * Start points every child UIAnchor at the UI camera, and a buy press records a banner tap and
 * reports the click to the ads manager.
 */
using UnityEngine;
using System;

public class SponsorController : MonoBehaviour
{
	SponsorItem.SponsorsType _sponsorType;
	
    public SponsorItem _item;

    public UITiledSprite _iconPos;
    GameObject _iconInstance;
    public UITiledSprite _coinImage;
    public UILabel _hardCurrencyText1;//texto
	
    public UISprite _buyButton;
    public UISprite _buyButtonInactive;
    public BoxCollider _buyButtonCollider;
    public UILabel _buyText;

    public UILabel _itemName;
    public UILabel _itemDescription;
	
    public UISprite _backgroundImage;

    bool _clickedBuy;

    public UISprite BackgroundImage
    {
        get { return _backgroundImage; }
        set { _backgroundImage = value; }
    }
	
    public SponsorItem Item
    {
        get { return _item; }
        set { _item = value; }
    }

    UIDraggablePanel _ownerDraggablePanel;
	
    public void SetUpCard(SponsorItem item)
    {
        _item = item;
		
		
		if (_item.HasPrice) {
            _hardCurrencyText1.enabled = true;

            _coinImage.enabled = true;
			
            // The "#,##0" format adds group separators and drops decimals, so in an English
            // culture 12500 shows as "+12,500".
            _hardCurrencyText1.text = "+"+_item.AmountOfReward.ToString("#,##0");           

            // The reward text shifts right by 0.2. The coin is anchored to its right edge with the
            // same gap and no vertical offset, and pivoted left.
            _hardCurrencyText1.GetComponent<UIAnchor>().relativeOffset.x = 0.2f;
			
            _coinImage.GetComponent<UIAnchor>().widgetContainer = _hardCurrencyText1;
            _coinImage.GetComponent<UIAnchor>().side = UIAnchor.Side.Right;
            _coinImage.GetComponent<UIAnchor>().relativeOffset.x = 0.2f;
            _coinImage.GetComponent<UIAnchor>().relativeOffset.y = 0;
            _coinImage.pivot = UIWidget.Pivot.Left;
		}
		else {
            _hardCurrencyText1.enabled = false;
            _coinImage.enabled = false;
		}

        _buyButton.enabled = true;
        _buyButtonCollider.enabled = true;

        _buyText.enabled = true;
        _buyText.transform.localScale = new Vector3(58f,58f,1);
        // ButtomText, ItemName and ItemDescription hold locale keys; CardController, by contrast,
        // shows its item's name directly.
        _buyText.text = LocaleManager.GetString(_item.ButtomText);
		
        _itemName.text = LocaleManager.GetString(_item.ItemName);
        _itemDescription.text = LocaleManager.GetString(_item.ItemDescription);

        _iconInstance =  (GameObject)Instantiate(_item.CardIcon);

        UIAnchor iconAnchor = _iconInstance.AddComponent<UIAnchor>();
        iconAnchor.widgetContainer = _iconPos;

        // Scale is saved and restored because reparenting keeps world scale and would otherwise
        // change the local scale.
        Vector3 saveScale = _iconInstance.transform.localScale;
        _iconInstance.transform.parent = _backgroundImage.transform.parent;
        _iconInstance.transform.localScale = saveScale;
		
    }
	
    /// <summary>
    /// Each call adds a new UIAnchor, so a card should be attached once. The category-header
    /// overload uses the larger -0.3 gap.
    /// </summary>
    public void AttachThisToPreviousCard(SponsorController spriteToAttach)
    {
        UIAnchor anchor = _backgroundImage.gameObject.AddComponent<UIAnchor>();
        anchor.widgetContainer = spriteToAttach.BackgroundImage;
        anchor.side = UIAnchor.Side.Bottom;
        anchor.relativeOffset = new Vector2(0f, -0.09f);
    }
	
    public void AttachThisToPreviousCard(CardController spriteToAttach)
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
	
    private void ButtonBuyPressed()
    {
        _clickedBuy = true;                       
		// Analytics and the ads manager are both notified on every press, whether or not the item
		// has a price.
		AnaliticsManager.Instance.RegisterBannerTapped();
        AdsManager.Instance.StoreAdClicked(_item);
    }

    // Use this for initialization
    void Start()
    {
        _ownerDraggablePanel = gameObject.transform.parent.GetComponent<UIDraggablePanel>();

        // Falls back to the main camera. The last camera whose tag contains UICamera wins.
        Camera uiCamera = UnityEngine.Camera.mainCamera;

        foreach (Camera camera in UnityEngine.Camera.allCameras)
        {
            if (camera.tag.Contains("UICamera"))
            {
                uiCamera = camera;
            }
        }

        UIAnchor[] anchorsToChange = gameObject.GetComponentsInChildren<UIAnchor>();

        foreach (UIAnchor myAnchor in anchorsToChange)
        {
            myAnchor.uiCamera = uiCamera;
        }
    }

    // Update is called once per frame
    void Update()
    {
		
    }
}
