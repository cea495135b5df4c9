/*
 * Plays a pooled, timed scripted event. On activation it can pause input and the world, switch to
 * the event's camera, and move the hero to a marker pose. It also plays sound and animations on
 * the hero, character and vehicle, and can make the vehicle intangible. Update stops it after
 * _eventDuration seconds unless it loops. Stop undoes those steps under the same flags, then
 * raises NotifyEventOver so an owner can release or chain it. Play must have run before Stop,
 * since Stop uses the hero, character and vehicle cached by Play.
 */
using UnityEngine;
using System;

public class EventController : PoolableObject {
    public float _eventDuration;
    public bool _pauseWorld = true;
    public bool _pauseInput = true;
    public string _playSound;
    public string _heroAnimation;
    public string _characterAnimation;
    public string _vehicleAnimation;
    public bool _disableCollider = true;
    public bool _allowPause = true;
    public bool _loop;
    public bool _modelHigh;
    /// <summary>
    /// Name of the event to play after this one ends; EventManager reads it when the event
    /// finishes.
    /// </summary>
    public string _chainEvent;
    Transform _characterModelHigh;
    Transform _characterModelLow;
    Transform _heroTransform;
    /// <summary>
    /// Hero pose saved by Play before it moves the hero onto HeroPosition, and restored by Stop.
    /// </summary>
    Vector3 _heroBackupPosition;
    Vector3 _heroBackupScale;
    Quaternion _heroBackupRotation;
    GameObject _hero;
    Character _character;
    VehicleController _vehicle;
    ParticleSystem[] _particles;
    Animation[] _animations;
    Transform _heroEffects;
    float _eventTimer;
    Camera _eventCamera;
	
	public string ChainEvent {
		get {return _chainEvent;}
		set {_chainEvent = value;}
	}
	 public bool AllowPause {
	     get {return _allowPause;}
		 set {_allowPause = value;}
	  }
    /// <summary>
    /// Child lookups happen once. HeroPosition and HeroEffects are optional, and each use below is
    /// skipped when its child is missing.
    /// </summary>
    void Awake() {
        _particles = gameObject.GetComponentsInChildren<ParticleSystem>(true);
        _animations = gameObject.GetComponentsInChildren<Animation>(true);
        _heroTransform = transform.FindChild("HeroPosition");
        _eventCamera = gameObject.GetComponentInChildren<Camera>();
        _heroEffects = transform.FindChild("HeroEffects");
    }
    void Update() {
        // Looping events never time out and need an outside Stop.
        if(_loop) {
            return;
        }
        _eventTimer += Time.deltaTime;
        if(_eventTimer >= _eventDuration) {
            Stop();
        }
    }
    public override void OnActivate() {
        // The timer restarts on each activation because pooled instances are reused.
        _eventTimer = 0f;
        Play();
    }
    public override void OnDestroy() {
        //Fix for particles appearing when this game object is reactivated
        foreach(ParticleSystem p in _particles) {
            if(p) {
                p.Clear();
            }
        }

        //Fix for animations appearing when this game object is reactivated
        foreach(Animation a in _animations) {
            if(a) {
                a.Stop();
            }
        }
        base.OnDestroy ();
        // Listeners are dropped after the base call, so they do not carry over into the next
        // activation.
        NotifyEventOver = null;
    }
    public void Play() {
        if(_pauseInput) {
            InputManager.Instance.SetPause(true);
        }
        if(_pauseWorld) {
            LevelManager.Instance.SetPause(true);
            GameManagerWrapper.Instance.GetHero().SetPause(true);
        }
        if(_eventCamera) {
            CameraManager.Instance.SetEventCamera(_eventCamera);
        }
        _hero = GameManagerWrapper.Instance.GetHero().gameObject;
        _character = GameManagerWrapper.Instance.GetHero().Character;
        _vehicle = GameManagerWrapper.Instance.GetHero().CurrentVehicle;
        //Attaches the hero effects to the vehicle at its position
        if(_heroEffects) {
            // Effects follow the vehicle for the event's duration. Stop re-parents them to this
            // object without resetting their position.
            _heroEffects.transform.parent = _vehicle.transform;
            _heroEffects.transform.position = _vehicle.transform.position;
        }
        if(_heroTransform) {
            _heroBackupPosition = _hero.transform.position;
            _heroBackupRotation = _hero.transform.rotation;
            _heroBackupScale = _hero.transform.localScale;
            _hero.transform.position = _heroTransform.position;
            _hero.transform.rotation = _heroTransform.rotation;
            _hero.transform.localScale = _heroTransform.localScale;
        }
        if ((_playSound != null) && (_playSound != string.Empty)) {
            SoundController.Instance.PlaySFX(_playSound);
        }
        if((_heroAnimation != null) && (_heroAnimation != string.Empty) && (_hero.animation != null)) {
            _hero.animation.Play(_heroAnimation);
        }
        if((_characterAnimation != null) && (_characterAnimation != string.Empty) && (_character.animation != null)) {
            _character.animation.Play(_characterAnimation);
        }
		
        // _modelHigh picks the model variant for the event; Stop always sets both back with false.
        _character.SetupModel(_modelHigh);
        _vehicle.SetupModel(_modelHigh);
        if((_vehicleAnimation != null) && (_vehicleAnimation != string.Empty) && (_vehicle.AnimationRoot != null)) {
            _vehicle.AnimationRoot.animation.Play(_vehicleAnimation);
        }
        if(_disableCollider) {
            _vehicle.Intangible(true);
        }

    }
    public void Stop() {
        if(_pauseInput) {
            InputManager.Instance.SetPause(false);
        }
        if(_pauseWorld) {
            LevelManager.Instance.SetPause(false);
            GameManagerWrapper.Instance.GetHero().SetPause(false);
        }
        if(_eventCamera) {
            CameraManager.Instance.ClearEventCamera();
        }
        if(_heroEffects) {
            _heroEffects.transform.parent = this.transform; //Hero Effects are child of event
        }
        // Only events that drove the hero's animation reset it to the HeroIdle clip.
        if((_heroAnimation != null) && (_heroAnimation != string.Empty) && (_hero.animation != null)) {
            _hero.animation.Stop();
            _hero.animation.Play("HeroIdle");
        }
        if(_heroTransform) {
            _hero.transform.position = _heroBackupPosition;
            _hero.transform.rotation = _heroBackupRotation;
            _hero.transform.localScale = _heroBackupScale;
        }
        _character.SetupModel(false);
        _vehicle.SetupModel(false);
        if(_disableCollider) {
            _vehicle.Intangible(false);
        }
        
        //Warn listeners that event is over
        if(NotifyEventOver != null){
            NotifyEventOver();
        }
    }
	System.Action NotifyEventOver;
	/// <summary>
	/// Listeners accumulate; ClearEventNotifyEventOver removes them all at once.
	/// </summary>
	public void AddEventNotifyEventOver(System.Action notifyEventOver)
	{
		NotifyEventOver += notifyEventOver;
	}
	public void ClearEventNotifyEventOver()
	{
		NotifyEventOver = null;
	}
}
