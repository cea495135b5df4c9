/*
 * Runs an upsell popup that shows either every store card or a single card for one in-app product.
 * The singleton is found in the scene or built from a Resources prefab. Start then sets up each
 * card with its own item, adds dismiss handlers to both cancel buttons and creates a hidden
 * input-blocker copy. Cancelling goes through DismissPopUp, which passes an empty string to the
 * UpsellFinished listener and hides the popup. StartedPerformingUpsell hides it without telling
 * the listener.
 */
using System;
using UnityEngine;

public class UpsellPopupController : MonoBehaviour
{
    private Action<string> _upsellFinished;
    public static UpsellPopupController _instance;
    public GameObject _allCardsPanel;
    public GameObject _singleCardPanel;
    public UIButtonMessage _buttonCancelAllCard;
    public UIButtonMessage _buttonCancelSingleCard;
    public GameObject _inputBlocker;
    
    private GameObject _inputBlockerInstance = null;
    public CardController[] _cards;
    public CardController _singleCard;
    private UIPanel    _mainPanel;
    private string _suggestion = string.Empty;

    
    public Action<string> UpsellFinished
    {
        get { return _upsellFinished; }
        set { _upsellFinished = value; }
    }

    public CardController SingleCard
    {
        get { return _singleCard; }
    }

    public static UpsellPopupController Instance
    {
        get
        {
            if(!_instance)
            {
                _instance = FindObjectOfType(typeof(UpsellPopupController)) as UpsellPopupController;
                if(!_instance)
                {
                    GameObject popupPrefab = (GameObject) Resources.Load( "Popup/UpsellPopup", typeof( GameObject ));
                    GameObject popupObject = (GameObject)GameObject.Instantiate( popupPrefab );
                    // No setup runs here; it happens in Start, so SetInputBlocker cannot be used
                    // until Start has run on this object.
                    _instance = popupObject.transform.Find( "PopupCamera/Anchor/UpsellPopupController" ).GetComponent<UpsellPopupController>();
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
    }

    void Start()
    {
        foreach(var card in _cards)
        {
            card.SetUpCard( card.Item );
        }

        InitializeComponents();

    }
    void InitializeComponents()
    {
        
        CreateDismissFunction();
        
        _inputBlockerInstance = (GameObject)GameObject.Instantiate( _inputBlocker );
        SetInputBlocker(false);
    }
    
    //---------------------------------------------------------------------

    public void DismissPopUp()
    {
        if (_upsellFinished != null)
        {
            _upsellFinished(string.Empty);
        }
        _instance.gameObject.SetActive(false);
    }

    public void StartedPerformingUpsell()
    {
        _instance.gameObject.SetActive(false);
    }

    private Camera FindUICamera()
    {
        Camera UICamera = Camera.mainCamera;
        foreach( Camera camera in Camera.allCameras )
        {
            if( camera.tag.Contains( "UICamera" ))
            {
                UICamera = camera;
            }
        }
        return UICamera;
    }

    
    void CreateDismissFunction()
    {
        // Adds new UIButtonMessage components next to the ones held in the cancel fields, so a
        // cancel click also sends DismissPopUp to this object.
        UIButtonMessage cancelAllCardButton = _buttonCancelAllCard.gameObject.AddComponent<UIButtonMessage>();
        
        UIButtonMessage cancelSingleCardButton = _buttonCancelSingleCard.gameObject.AddComponent<UIButtonMessage>();
        cancelAllCardButton.target = this.gameObject;
        cancelAllCardButton.functionName = "DismissPopUp";

        cancelSingleCardButton.target = this.gameObject;
        cancelSingleCardButton.functionName = "DismissPopUp";



    }
    
    
    public void SetInputBlocker( bool block )
    {
        _inputBlockerInstance.SetActive( block );
    }

    

    public void CreateAllCardUpsellPopUp()
    {
        // gameObject.gameObject is the same object, so this activates the popup itself.
        gameObject.gameObject.SetActive(true);
        
        _allCardsPanel.SetActive(true);
        _singleCardPanel.SetActive(false);
    }

    public void CreateSingleCardUpsellPopUp(IAPProduct productToUpsell)
    {
        foreach (var card in _cards)
        {
            var storeItemBank = card.Item as StoreItemBank;
            // Cards are matched by the product type of their StoreItemBank item, and items of
            // other kinds are skipped. Each match re-fills the single card and shows its panel, so
            // the last match wins; with no match nothing is shown.
            if (storeItemBank != null && storeItemBank.ItemIAPProduct.ProductType == productToUpsell.ProductType)
            {
                _singleCard.SetUpCard(card.Item);
                gameObject.gameObject.SetActive(true);
        
                _allCardsPanel.SetActive(false);
                _singleCardPanel.SetActive(true);
            }
        }
    }
    void OnLevelWasLoaded(int level)
    {
    }

   
    void Update()
    {
    
    }
}
