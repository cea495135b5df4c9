/*
 * Shows a shared modal popup with a title, a message and zero, one or two buttons. Instance()
 * builds it on first use from a Resources prefab, locates the controller on a child path and
 * creates a hidden input-blocker copy. Each Create method activates the popup, chooses which
 * buttons show and fills the labels. It also points every shown button's UIButtonMessage at a
 * target and method name and clears the unused ones. A shown button given no target or method
 * falls back to DismissPopUp, which only deactivates the popup.
 */
using UnityEngine;

public class PopupController : MonoBehaviour
{
    public static PopupController _instance;
    public UILabel  _titleTextLabel;
    public UILabel  _mainTextLabel;
    public UILabel  _buttonTextSingleLabel;
    public UILabel  _buttonTextYesLabel;
    public UILabel  _buttonTextNoLabel;
    public UIAnchor _backGroundAnchor;
    public UIButtonMessage _buttonSingle;
    public UIButtonMessage _buttonYes;
    public UIButtonMessage _buttonNo;
    public GameObject _inputBlocker;
    
    private GameObject _inputBlockerInstance = null;
    private UIPanel    _mainPanel;
    //---------------------------------------------------------------------

    public static PopupController Instance()
    {
        // Unity's bool test on the object is also false once the instance has been destroyed, for
        // example by a scene change, so a fresh prefab copy is created then.
        if( !_instance )
        {
            GameObject go = (GameObject)GameObject.Instantiate( Resources.Load( "Popup/PopupController" , typeof( GameObject )));
            // The prefab root is not the controller itself; the copy must contain this exact child
            // path, or Find returns null and the GetComponent call throws.
            _instance = go.transform.Find( "PopupCamera/Anchor/PopupController" ).GetComponent<PopupController>();
            _instance.InitializeComponents();
            
        }
        return _instance;
    }

    void InitializeComponents()
    {
       _inputBlockerInstance = (GameObject)GameObject.Instantiate( _inputBlocker );
        
        ConfigureBlocker();
        SetInputBlocker(false);
    }
    
    //---------------------------------------------------------------------

    public void DismissPopUp()
    {
        // Acts on the static instance, so it hides the shared popup whichever object receives the
        // button message.
        _instance.gameObject.SetActive(false);
    }

    private Camera FindUICamera()
    {
        // Starts from the main camera and then takes the last camera in allCameras whose tag
        // contains UICamera, so the main camera is returned only when none matches.
        Camera uiCamera = Camera.mainCamera;
        foreach( Camera camera in Camera.allCameras )
        {
            if( camera.tag.Contains( "UICamera" ))
            {
                uiCamera = camera;
            }
        }
        return uiCamera;
    }

    void SetUICameraAndPanel()
    {
  
    }

    void SetUICam()
    {
      
    }

    void ConfigureBlocker()
    {
    
    }
    
    public void SetInputBlocker( bool block )
    {
        // Needs InitializeComponents to have run first, since the blocker copy is created there;
        // the copy is toggled, not the prefab held in _inputBlocker.
        _inputBlockerInstance.SetActive( block );
    }
    
    public void CreateNoButtonPopUp( string titleText, string mainText )
    {
        _instance.gameObject.SetActive(true);

        _buttonYes.gameObject.SetActive(false);
        _buttonNo.gameObject.SetActive(false);
        _buttonSingle.gameObject.SetActive(false);

        _titleTextLabel.text = titleText;
        _mainTextLabel.text = mainText;
        _buttonTextYesLabel.text    = string.Empty;
        _buttonTextNoLabel.text     = string.Empty;
        _buttonTextSingleLabel.text = string.Empty;

        // Clearing targets and method names keeps a click from re-sending a callback left over
        // from an earlier popup.
        _buttonYes.target = null;
        _buttonYes.functionName = string.Empty;
        _buttonNo.target = null;
        _buttonNo.functionName = string.Empty;
        _buttonSingle.target = null;
        _buttonSingle.functionName = string.Empty;
    }

    public void CreateSingleButtonPopUp( string titleText, string mainText, string buttonText, GameObject objectToCall = null, string functionToCall = "" )
    {
        SetUICam();
        _instance.gameObject.SetActive(true);
        
        _buttonYes.gameObject.SetActive(false);
        _buttonNo.gameObject.SetActive(false);
        _buttonSingle.gameObject.SetActive(true);
        
        _titleTextLabel.text = titleText;
        _mainTextLabel.text = mainText;
        _buttonTextYesLabel.text    = string.Empty;
        _buttonTextNoLabel.text     = string.Empty;
        _buttonTextSingleLabel.text = buttonText;

        SetUICameraAndPanel();
        // Both a target and a non-empty method name are needed; with either missing, for example a
        // target given with the default empty name, the button just dismisses.
        if ( objectToCall != null && functionToCall != string.Empty)
        {
            _buttonSingle.target = objectToCall;
            _buttonSingle.functionName = functionToCall;
        }
        else
        {
            _buttonSingle.target = this.gameObject;
            _buttonSingle.functionName = "DismissPopUp";
        }

        _buttonYes.target = null;
        _buttonYes.functionName = string.Empty;
        _buttonNo.target = null;
        _buttonNo.functionName = string.Empty;
    }

    public void CreateYesNoButtonPopUp( string titleText, string mainText, string yesButtonText, string noButtonText, GameObject objectToCallOnYes = null, string functionToCallOnYes = "",
                                        GameObject objectToCallOnNo = null,  string functionToCallOnNo = "" )
    {
        SetUICam();
        _instance.gameObject.SetActive(true);

        _buttonYes.gameObject.SetActive(true);
        _buttonNo.gameObject.SetActive(true);
        _buttonSingle.gameObject.SetActive(false);
        
        _titleTextLabel.text        = titleText;
        _mainTextLabel.text         = mainText;
        _buttonTextYesLabel.text    = yesButtonText;
        _buttonTextNoLabel.text     = noButtonText;
        _buttonTextSingleLabel.text = string.Empty;
        _buttonSingle.target        = null;
        _buttonSingle.functionName  = string.Empty;

        // Yes and No fall back independently, so a caller can wire only one of them and let the
        // other close the popup.
        if ( objectToCallOnYes != null && functionToCallOnYes != string.Empty)
        {
            _buttonYes.target = objectToCallOnYes;
            _buttonYes.functionName = functionToCallOnYes;
        }
        else
        {
            _buttonYes.target = this.gameObject;
            _buttonYes.functionName = "DismissPopUp";
        }

        if ( objectToCallOnNo != null && functionToCallOnNo != string.Empty)
        {
            _buttonNo.target = objectToCallOnNo;
            _buttonNo.functionName = functionToCallOnNo;
        }
        else
        {
            _buttonNo.target = this.gameObject;
            _buttonNo.functionName = "DismissPopUp";
        }
    }
    
    void OnLevelWasLoaded( int level )
    {
        ConfigureBlocker();
    }

    void Update()
    {
    }
}
