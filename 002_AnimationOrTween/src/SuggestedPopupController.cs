/*
 * Shows a two-button suggestion popup (Show Me and Not Now) and reports to analytics whether the
 * player took the suggestion. The singleton is found in the scene or built from a Resources
 * prefab; a built copy is hidden, gets dismiss handlers added and gets a hidden input-blocker
 * copy. CreateSuggestPopUp records the suggestion, fills the texts and wires both buttons to
 * methods on this object. It opens the popup at once or after the running camera transition. The
 * chosen methods then log acceptance or rejection and change scene.
 */
using UnityEngine;

public class SuggestedPopupController : MonoBehaviour
{
   
    
    public static SuggestedPopupController _instance;
    public UILabel  _titleTextLabel;
    public UILabel  _mainTextLabel;
    public UILabel  _buttonTextShowMeLabel;
    public UILabel  _buttonTextNotNowLabel;
    public UIAnchor _backGroundAnchor;
    public UIButtonMessage _buttonShowMe;
    public UIButtonMessage _buttonNotNow;
    public GameObject _inputBlocker;
    
    private GameObject _inputBlockerInstance = null;
    private UIPanel    _mainPanel;
    
    private string _suggestion = string.Empty;
    
    public static SuggestedPopupController Instance
    {
        get
        {
            if(!_instance)
            {
                _instance = FindObjectOfType(typeof(SuggestedPopupController)) as SuggestedPopupController;
                // InitializeComponents runs only for a copy built here; an instance already in the
                // scene keeps whatever setup it has.
                if(!_instance)
                {
                    GameObject popupPrefab = (GameObject) Resources.Load( "Popup/SuggestedPopup", typeof( GameObject ));
                    GameObject popupObject = (GameObject)GameObject.Instantiate( popupPrefab );
                    _instance = popupObject.transform.Find( "PopupCamera/Anchor/SuggestedPopupController" ).GetComponent<SuggestedPopupController>();
                    _instance.InitializeComponents();
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
    }

    void InitializeComponents()
    {
        _instance.gameObject.SetActive( false );
        
        CreateDismissFunction();
        
        _inputBlockerInstance = (GameObject)GameObject.Instantiate( _inputBlocker );
        SetInputBlocker(false);
    }
    
    //---------------------------------------------------------------------

    public void DismissPopUp()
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
        // These are extra UIButtonMessage components, separate from the ones held in _buttonShowMe
        // and _buttonNotNow. A click therefore sends both the configured method and DismissPopUp,
        // and later rewiring of the fields leaves the dismiss part in place.
        UIButtonMessage button = _buttonShowMe.gameObject.AddComponent<UIButtonMessage>();
        button.target = this.gameObject;
        button.functionName = "DismissPopUp";
        
        button = _buttonNotNow.gameObject.AddComponent<UIButtonMessage>();
        button.target = this.gameObject;
        button.functionName = "DismissPopUp";
    }
    
    
    public void SetInputBlocker( bool block )
    {
        _inputBlockerInstance.SetActive( block );
    }

    public void NotNow()
    {
        AnaliticsManager.Instance.SuggestedItemRejected(_suggestion);
        DismissPopUp();
    }
    public void CreateSuggestPopUp( string suggestion,         string mainText, string showMeButtonText,
                                    string notNowButtonText,   string functionToCallOnShowMe, string functionToCallOnNotNow)
    {
        _suggestion = suggestion;
        _buttonShowMe.gameObject.SetActive(true);
        _buttonNotNow.gameObject.SetActive(true);

        _mainTextLabel.text = mainText;
        _buttonTextShowMeLabel.text = showMeButtonText;
        _buttonTextNotNowLabel.text = notNowButtonText;

        // The target is always this object, so functionToCallOnShowMe must name a method of a
        // component on it, such as OpenShopScreen or OpenHeroesScreen.
        _buttonShowMe.target = this.gameObject;
        _buttonShowMe.functionName = functionToCallOnShowMe;

       _buttonNotNow.target = this.gameObject;

        // An empty name selects NotNow, which logs the rejection before dismissing.
        if (functionToCallOnNotNow == string.Empty)
        {
            _buttonNotNow.functionName = "NotNow";
        }
        else
        {
            _buttonNotNow.functionName = functionToCallOnNotNow;

        }
        

        // While the camera is moving, opening waits for the transition-ended callback;
        // OpenSetupPopup unregisters itself there, so it opens only once per transition.
        if(!CameraTransitionController.Instance().Transitioning)
       {
           OpenSetupPopup();
       }
        else
        {
            CameraTransitionController.Instance().RegisterTransitionEndedDelegate(OpenSetupPopup);
            
        }
    }
    
    private void OpenSetupPopup()
    {
        // Acceptance is reported on click, by the Show Me handlers.
        Instance.gameObject.SetActive(true);
        CameraTransitionController.Instance().UnregisterTransitionEndedDelegate(OpenSetupPopup);
    }
    
    void OnLevelWasLoaded(int level)
    {
    }

    private void OpenShopScreen()
    {
        AnaliticsManager.Instance.SuggestedItemAccepted(_suggestion);
        ScreenFlowRecorder.Instance.GoToLevel("StoreScene");
    }

 
    public void OpenHeroesScreen()
    {
        AnaliticsManager.Instance.SuggestedItemAccepted(_suggestion);
        ScreenFlowRecorder.Instance.GoToLevel("HeroesScene");
    }

    

    public void ConnectToFace()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // No method name is passed, so the OK button falls back to dismissing the shared
            // PopupController.
            PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("NoConnection"), LocaleManager.GetString("NoConnectionMessage"),LocaleManager.GetString("ok"),this.gameObject);
        }
        else
        {
            SocialManager.Instance.FacebookConnectionManager.ChangeState(FacebookConnectionManager.FacebookState.LogIn);
        }
    }

    
    

   
    public void GoBack()
    {
        // Logs the suggestion as rejected, the same as NotNow, but then leaves the scene instead
        // of only closing the popup.
        AnaliticsManager.Instance.SuggestedItemRejected(_suggestion);
        ScreenFlowRecorder.Instance.GoBackALevel();
    }
    
    void Update()
    {
    
    }

    public void QuitGame()
    {
        Application.Quit();
    }
    
    

}
