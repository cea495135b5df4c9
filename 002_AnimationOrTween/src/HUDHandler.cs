/*
 * Holds the in-game HUD's panels and animation lists and forwards work to them. Start initializes
 * the combo bar, hands the coin sprite and pause button to the labels handler before it sets up
 * labels, and sets up the mission panel. Update then ticks missions, the combo bar and labels
 * every frame. The Play methods rewind and replay animation groups with sounds. The pause pair
 * hides speed-up visuals and toggles animation components, and PauseGame only pauses when the
 * current event allows it.
 */
using UnityEngine;

public class HUDHandler : MonoBehaviour {
    public InGameFacebookManager _inGameFacebookManager;
    public InGameFacebookManager InGameFacebookManager {
        get {return _inGameFacebookManager;}
    }
    public ComboBarHandler _comboBarHandler;
    public ComboBarHandler ComboBarHandler {
        get {return _comboBarHandler;}
    }
    public MissionHudHandler _missionHandler;
    public MissionHudHandler MissionHandler {
        get {return _missionHandler;}
    }
    public UISprite _coin;
    public UISprite Coin {
        get {return _coin;}
        set {_coin = value;}
    }
    public GameObject _pauseButton;
    public UISprite _doubleDamageIcon;
	public UISprite DoubleDamageIcon {
	    get {return _doubleDamageIcon;}
		set {_doubleDamageIcon = value;}
	 }
    public UISprite _doubleScoreIcon;
	public UISprite DoubleScoreIcon {
	    get {return _doubleScoreIcon;}
		set {_doubleScoreIcon = value;}
	 }
    public HUDLabelsHandler _labelsHandler;
    public HUDLabelsHandler LabelsHandler {
        get {return _labelsHandler;}
    }
    public PowerupController _powerUpPanel;
    public PowerupController PowerUpPanel {
        get {return _powerUpPanel;}
    }

    public TransformationBar _transformationTimer;
    public TransformationBar TransformationTimer {
        get {return _transformationTimer;}
    }
    public UISprite _hudBackground;
    public UISprite HUDBackground {
        get {return _hudBackground;}
    }
    public GameObject[] _speedUpObjects;
    public Animation[] _speedUpAnimations;
    public Animation[] _doubleDamageAnimations;
    public Animation[] _doublePointsAnimations;
    public Animation[] _multiplierUpAnimations;
    public Animation[] _transformationAnimations;
    public TutorialController _tutorial;
    public TutorialController Tutorial {
        get {return _tutorial;}
    }

    TweenScale _coinScaleAnim;
    
    void Start(){
        // Must run before the first Update, since the combo bar fetches its color tween here.
        _comboBarHandler.StartComboBar();
        
        _labelsHandler.Coin = _coin;
        _labelsHandler.Pause = _pauseButton;
        _labelsHandler.SetupLabels();
        
        // AnimateHUDCoin relies on this lookup, so the coin's object needs a TweenScale.
        _coinScaleAnim = _coin.gameObject.GetComponent<TweenScale>();
        
        _missionHandler.Setup();
    }

    public void PlaySpeedUp() {
        foreach(Animation anim in _speedUpAnimations) {
            anim.Rewind();
            anim.Play();
            // The sound is inside the loop, so it plays once per animation in the array.
            SoundController.Instance.PlaySFX("SpeedUpMessage");
        }
    }

    public void PauseAllAnims()
    {
        // Speed-up visuals are hidden by disabling their label or texture components rather than
        // their animations; the other groups are paused through SetAnimsEnabled.
        foreach(GameObject go in _speedUpObjects) {
            UILabel label = go.GetComponent<UILabel>();
            
            if(label != null){
                label.enabled = false;
            }
            
            UITexture uiTexture = go.GetComponent<UITexture>();
            if(uiTexture != null){
                uiTexture.enabled = false;
            }
        }
        SetAnimsEnabled(false);
    }
    
    public void ResumeAllAnims()
    {
        foreach(GameObject go in _speedUpObjects) {
            UILabel label = go.GetComponent<UILabel>();
            if(label != null){
                label.enabled = true;
            }
            UITexture uiTexture = go.GetComponent<UITexture>();
            if(uiTexture != null){
                uiTexture.enabled = true;
            }
        }
        SetAnimsEnabled(true);
    }
    
    /// <summary>
    /// A disabled Animation component does not advance, so this holds the clips in place; the
    /// speed-up animations are not part of this set.
    /// </summary>
    void SetAnimsEnabled(bool enabled){
         foreach(Animation anim in _doubleDamageAnimations) {
             anim.enabled = enabled;
         }
        foreach(Animation anim in _doublePointsAnimations) {
             anim.enabled = enabled;
         }
        foreach(Animation anim in _multiplierUpAnimations) {
            anim.enabled = enabled;
        }
        foreach(Animation anim in _transformationAnimations) {
            anim.enabled = enabled;
        }
    }

    public void PlayDoubleDamage() {
        foreach(Animation anim in _doubleDamageAnimations) {
            anim.Rewind();
            anim.Play();
            SoundController.Instance.PlaySFX("DoubleDamageBoost");
        }
    }

    public void PlayDoublePoints() {
        foreach(Animation anim in _doublePointsAnimations) {
            anim.Rewind();
            anim.Play();
            SoundController.Instance.PlaySFX("DoublePointsBoost");
        }
    }

    public void PlayMultiplierUp(int multiplier) {
        foreach(Animation anim in _multiplierUpAnimations) {
            UILabel label = anim.gameObject.GetComponent<UILabel>();
            if(label != null){
                string locaString = LocaleManager.GetString("scoreMultiplier") ;
                // Each '(' in the localized text is replaced by the first digit of the multiplier,
                // so a multiplier of 12 yields '1'.
                locaString = locaString.Replace('(',multiplier.ToString()[0]);
                label.text = locaString;
            }
            anim.Rewind();
            anim.Play();
            // Below the player's maximum combo the increase sound plays, and at or above it the
            // max sound does, once per animation.
            if(RewardTracker.Instance.CurrentComboMultiplier < RewardTracker.Instance.PlayerMaxCombo){
                SoundController.Instance.PlaySFX("ComboIncreased");
            }else{
                SoundController.Instance.PlaySFX("ComboMax");
            }
        }
    }

    public void PlayTransformation(string transformationName) {
        foreach(Animation anim in _transformationAnimations) {
            UILabel label = anim.gameObject.GetComponent<UILabel>();
			if(label != null){
				label.text = transformationName;
			}
            anim.Rewind();
            anim.Play();
        }
    }

    void Update() {
        _missionHandler.UpdateMissionHud();
        // The combo bar has no Update of its own; this call drives its state timers and label
        // color.
        _comboBarHandler.UpdateComboBar();
        _labelsHandler.UpdateLabels();
    }

    public void AnimateHUDCoin() {
        // Reset before Play restarts the tween from its beginning, so a new coin mid-animation
        // still gets a full pulse.
        _coinScaleAnim.Reset();
        _coinScaleAnim.Play(true);
    }

    public void PauseGame() {
        // Pause requests made while a non-pausable event runs are ignored.
        if(EventManager.Instance.AllowPause())
        {
            GameManager.Instance.PauseGame();
        }
    }
}
