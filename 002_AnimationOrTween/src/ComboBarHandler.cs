/*
 * Drives a combo bar UI through four states from per-frame calls. IncreaseComboBar drains the
 * bar's fillAmount and fires ComboLevelIncreased when it empties. ChangeComboLabelLevel refills it
 * for the next level. At the player's maximum multiplier, an empty bar switches to the maxed state
 * instead. UpdateComboBar, called each frame by its owner, recolors the multiplier label and
 * counts down per-state timers that chain idle to ending to inactive, and maxed back to idle.
 * StartComboBar must run before any state change, since it fetches the color tween that
 * ChangeState enables and disables.
 */
using UnityEngine;
using System;

[Serializable]
public class ComboBarHandler {

    public TweenScale _numberScaleTween;
    public Color _fillingCollor;
    public Color _fullColor;
    public Color _endingColor;
    public Color _numberColorX1;
    public Color _numberColorXN;
    public Color _numberColorMax;
    public UILabel _labelCombo;
    public UISprite _comboIcon;
    public UISprite _comboBarBg;
    public UISlicedSprite _comboBg;
    public UIFilledSprite _comboBar;

    public float _startPercentageOfBar = 0.1f;

    public float _idleTime = 3f;
    /// <summary>
    /// Starts at 0 while _currentState starts at idle, so the first UpdateState moves straight to
    /// ending; each ChangeState(idle) reloads it from _idleTime.
    /// </summary>
    private float _idleTimer = 0f;

    public float _endingTime = 3f;
    private float _endingTimer = 0f;

    public float _maxedTime = 2f;
    private float _maxedTimer = 0f;

    public enum ComboBarState {
        inactive=0,
        idle,
        maxed,
        ending
    }

    private ComboBarState _currentState = ComboBarState.idle;

    /// <summary>
    /// Raised when a drain empties the bar below the maximum multiplier, and raised again on every
    /// further drain while fillAmount stays at or below 0.
    /// </summary>
    public Action ComboLevelIncreased;
    public Action ComboBarBecameInactive;
    private TweenColor _colorTween;

    #region Properties
    public Color FillingCollor {
        get {
            return _fillingCollor;
        }
    }
    public Color FullColor {
        get {
            return _fullColor;
        }
    }
    public Color EndingColor {
        get {
            return _endingColor;
        }
    }
    public Color NumberColorX1 {
        get {
            return _numberColorX1;
        }
    }
    public Color NumberColorXN {
        get {
            return _numberColorXN;
        }
    }
    public Color NumberColorMax {
        get {
            return _numberColorMax;
        }
    }
    public UILabel LabelCombo {
        get {
            return _labelCombo;
        }
    }
    public UISprite ComboIcon {
        get {
            return _comboIcon;
        }
    }
    public UISprite ComboBarBg {
        get {
            return _comboBarBg;
        }
    }
    public UISlicedSprite ComboBg {
        get {
            return _comboBg;
        }
    }
    public UIFilledSprite ComboBar {
        get {
            return _comboBar;
        }
    }
    #endregion

    public void StartComboBar(){
        _currentState = ComboBarState.idle;
        _comboBar.fillAmount = 1f;
        SetComboVisible(false);
        
        //Automaticaly gets color tween
        _colorTween = ComboBarBg.GetComponentInChildren<TweenColor>();
    }
    /// <summary>
    /// Does nothing when the background's enabled flag already matches, so the fill color and label
    /// text are only refreshed on an actual show or hide. The label's own visibility is only
    /// switched while the multiplier is above 1.
    /// </summary>
    public void SetComboVisible(bool enabled){
        if(_comboBg.enabled != enabled){
            _comboBarBg.enabled = enabled;
            _comboBg.enabled = enabled;
            _comboBar.enabled = enabled;
            _comboBar.color = _fillingCollor;
            if(RewardTracker.Instance.CurrentComboMultiplier > 1){
                _labelCombo.enabled = enabled;
            }
            _comboIcon.enabled = enabled;
            _labelCombo.text = "x" + RewardTracker.Instance.CurrentComboMultiplier;
        }
    }
    /// <summary>
    /// Despite the name, this drains fillAmount. From 1 with steps of 0.5, the second call
    /// reaches 0 and fires ComboLevelIncreased.
    /// </summary>
    public void IncreaseComboBar(float valueToIncrease){
        if(RewardTracker.Instance.CurrentComboMultiplier < RewardTracker.Instance.PlayerMaxCombo)
        {
            // Entering idle on each drain reloads the idle timer, so the bar stays up as long as
            // drains keep arriving within _idleTime seconds.
            ChangeState(ComboBarState.idle);
            SetComboVisible(true);
           
            _comboBar.fillAmount -= valueToIncrease;
            if(_comboBar.fillAmount <= 0)
            {
                if(ComboLevelIncreased !=null) {
                    ComboLevelIncreased();
                }
            }
                
        }
        else if(_comboBar.fillAmount <= 0)
        {
            // At the maximum multiplier the bar is not drained; it only switches to maxed once it
            // is already empty.
            ChangeState(ComboBarState.maxed);
            
        }
    }
    
    public void ChangeComboLabelLevel(int level){
        _labelCombo.text = "x" + level.ToString();
        // A new level starts _startPercentageOfBar of the way (0.1 by default); the fill counts
        // down, so it restarts at 0.9.
        _comboBar.fillAmount = 1f - _startPercentageOfBar;
        _numberScaleTween.Reset();
        _numberScaleTween.Play(true);
    }
    
    /// <summary>
    /// The tween blends from the filling color to the target color. Enabling the component is what
    /// lets it run, and DeactivateColorTween halts it by disabling it again.
    /// </summary>
    private void ActivateColorTween(Color colorToSwap)
    {
        _colorTween.from = _fillingCollor;
        _colorTween.to = colorToSwap;
        _colorTween.enabled = true;
    }
    
    private void DeactivateColorTween()
    {
        _colorTween.enabled = false;
    }
    
    private void SetDefaultBarColor()
    {
        if(_comboBarBg.color != _fillingCollor)
        {
            _comboBarBg.color = _fillingCollor;
        }
    }
    
    /// <summary>
    /// Each call reloads the chosen state's timer even if the state is unchanged. The bar
    /// background is reset to the filling color only on a real transition, judged against
    /// _currentState before it is overwritten at the end.
    /// </summary>
    public void ChangeState(ComboBarState state) {

        
        switch(state)
        {
        case ComboBarState.inactive:
            _comboBar.fillAmount = 1f;
            SetComboVisible(false);
            
            if(ComboBarBecameInactive != null)
            {
                ComboBarBecameInactive();
                DeactivateColorTween();
            }
            break;
        case ComboBarState.idle:
            _idleTimer = _idleTime;
            DeactivateColorTween();
            
            if(_currentState != state)
            {
                SetDefaultBarColor();
            }
            break;
        case ComboBarState.maxed:
            _maxedTimer = _maxedTime;
            GameUIManager.Instance.HUDPanel.ComboBarHandler.ComboBar.fillAmount = 0f;
            ActivateColorTween(_fullColor);
            
            if(_currentState != state)
            {
                SetDefaultBarColor();
            }
            break;
        case ComboBarState.ending:
            _endingTimer = _endingTime;
            ActivateColorTween(_endingColor);
            
            if(_currentState != state)
            {
                SetDefaultBarColor();
            }
            break;
            
        }
        _currentState = state;
    }
    
    void UpdateState(){
        // dt stays 0 while there is no GameManager or the game is not running, so timers do not
        // count down; a timer already at or below 0 still triggers its transition.
        float dt = 0f;
        if( (GameManager.Instance != null) && (GameManager.Instance.IsGameRunning()) ) {
            dt = Time.deltaTime;
        }

        // Example with defaults: after the last drain the bar waits 3 s in idle, tweens to the
        // ending color for 3 s, and is hidden at 6 s. Inactive has no case and stays put until
        // IncreaseComboBar returns to idle.
        switch(_currentState)
        {
            case ComboBarState.idle:
                _idleTimer -= dt;

                if(_idleTimer <= 0){
                    ChangeState(ComboBarState.ending);
                }
                break;
            case ComboBarState.maxed:
                _maxedTimer -= dt;
                
                if(_maxedTimer <= 0){
                    ChangeState(ComboBarState.idle);
                }
                break;
            case ComboBarState.ending:
                _endingTimer -= dt;
                
                if(_endingTimer <= 0){
                    ChangeState(ComboBarState.inactive);
                }
                break;
        }
    }
    
    /// <summary>
    /// Picks one of three colors by multiplier: exactly 1, above 1 but below the player's maximum,
    /// or the maximum and above. The comparisons avoid reassigning an unchanged color every frame.
    /// </summary>
    void UpdateNumberColor(){
        if(RewardTracker.Instance.CurrentComboMultiplier == 1 )
        {
            if(_labelCombo.color != _numberColorX1){
                _labelCombo.color = _numberColorX1;
            }
        }
        else if(RewardTracker.Instance.CurrentComboMultiplier < RewardTracker.Instance.PlayerMaxCombo ) 
        {
            if(_labelCombo.color != _numberColorXN){
                _labelCombo.color = _numberColorXN;
            }
        }
        else if(_labelCombo.color != _numberColorMax){
            _labelCombo.color = _numberColorMax;
        }
    }
    
    public void UpdateComboBar(){
        UpdateNumberColor();
        UpdateState();
    }
}
