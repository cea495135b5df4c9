/*
 * Runs at most one event at a time through a lazily found or created singleton. Load creates the
 * EventSpawner from resources. Each Play method asks the spawner for a named event, with
 * DestroyCurrentEvent as the finish callback, so when that event stops it is destroyed and any
 * chained event starts in its place. Most Play methods do nothing while an event is current. The
 * head-start launches cancel it first, and the transformation stops it first.
 */
using UnityEngine;

public class EventManager : MonoBehaviour {

    static EventManager _instance;
    EventSpawner _eventSpawner;

    /// <summary>
    /// Looks for an existing manager in the scene before creating a new GameObject, so callers
    /// always get an instance.
    /// </summary>
    public static EventManager Instance {
        get {
            if(!_instance) {
                _instance = FindObjectOfType(typeof(EventManager)) as EventManager;
                if (!_instance) {
                    _instance = new GameObject("EventManager").AddComponent(typeof(EventManager)) as EventManager;
                }
            }
            return _instance;
        }
    }

    public void Load() {
        // Unity's overloaded bool check also fails for a destroyed spawner, so Load after Unload
        // builds a new one.
        if(!_eventSpawner) {
            GameObject spawnerObject = Instantiate(Resources.Load("Spawners/EventSpawner")) as GameObject;
            if (spawnerObject) {
                _eventSpawner = spawnerObject.GetComponent<EventSpawner>();
                spawnerObject.transform.parent = transform;
            }
        }
    }

    public void Unload() {
        if(_eventSpawner) {
            Destroy(_eventSpawner.gameObject);
        }
    }

    void Start() {
    }

    void Awake() {
    }

    EventController _currentEvent;

    public bool AllowPause() 
    {
        // Pausing is allowed when no event is running; otherwise the event's own flag decides.
        bool result = true;
        if(_currentEvent != null)
        {
            result = _currentEvent.AllowPause;
        }
        return result;
    }
    public void PlayGameEntryEvent() {
        if(_currentEvent == null) {
            _currentEvent = _eventSpawner.PlayEvent("GameEntry", DestroyCurrentEvent );
        }
    }

    public void PlayDeathCrashEvent() {
        if(_currentEvent == null) {
            _currentEvent = _eventSpawner.PlayEvent("DeathCrashCloseup", DestroyCurrentEvent );
            // The crash sound plays only when the event actually starts.
            SoundController.Instance.PlaySFX("BikeHitObstacle");
        }
    }

    public void PlayDeathHitEvent() {
        if(_currentEvent == null) {
            _currentEvent = _eventSpawner.PlayEvent("DeathCloseup", DestroyCurrentEvent );
            SoundController.Instance.PlaySFX("BikeHitObstacle");
        }
    }

    public void PlayStartEvent() {
        if(_currentEvent == null) {
            _currentEvent = _eventSpawner.PlayEvent("StartCloseup", DestroyCurrentEvent );
        }
    }

    public void PlayTransformationEvent(string transformationName){
        if(_currentEvent != null)
        {
            // Stop fires DestroyCurrentEvent, which sets _currentEvent to null or to the chained
            // event. So the transformation only plays when the stopped event had no chain.
            _currentEvent.Stop();
        }
        
        if(_currentEvent == null) {
            GameUIManager.Instance.HUDPanel.PlayTransformation(transformationName);
            _currentEvent = _eventSpawner.PlayEvent("PowerupCloseup", DestroyCurrentEvent );
        }
    }

    public void PlayReviveEvent() {
        if (_currentEvent == null) {
            _currentEvent = _eventSpawner.PlayEvent("ReviveEntry", DestroyCurrentEvent);
        }
    }

    public void PlayHeadStartLaunchEvent() 
    {
        if(_currentEvent != null)
        {
            // The old event is stopped and released without starting its chained event, so
            // nothing is left running when _currentEvent is overwritten.
            CancelAllEvents();
        }
        SoundController.Instance.PlaySFX("NitroBoost");
        _currentEvent = _eventSpawner.PlayEvent("HeadStartLaunchEvent", DestroyCurrentEvent);
    }

    public void PlaySuperHeadStartLaunchEvent() 
    {
        if(_currentEvent != null)
        {
            CancelAllEvents();
        }
        SoundController.Instance.PlaySFX("SuperNitroBoost");
        _currentEvent = _eventSpawner.PlayEvent("SuperHeadStartLaunchEvent", DestroyCurrentEvent);
    }
    
    public void PlayDoubleDamageEvent() 
    {
        // HUD feedback plays even when another event blocks the event itself.
        GameUIManager.Instance.HUDPanel.PlayDoubleDamage();
        GameUIManager.Instance.HUDPanel.DoubleDamageIcon.enabled = true;
        if(_currentEvent == null) 
        {
            _currentEvent = _eventSpawner.PlayEvent("DoubleDamageEvent", DestroyCurrentEvent );
        }
    }

    public void PlayDoublePointsEvent() 
    {
        GameUIManager.Instance.HUDPanel.PlayDoublePoints();
        GameUIManager.Instance.HUDPanel.DoubleScoreIcon.enabled = true;
        if(_currentEvent == null) 
        {
            _currentEvent = _eventSpawner.PlayEvent("DoublePointsEvent", DestroyCurrentEvent );
        }
    }

    public void PlayHeroHitEvent() {
        if(_currentEvent == null) {
            _currentEvent = _eventSpawner.PlayEvent("HeroHitEvent", DestroyCurrentEvent );
        }
    }

    public void PlayTransformationHitEvent() {
        if(_currentEvent == null) {
            _currentEvent = _eventSpawner.PlayEvent("TransformationHitEvent", DestroyCurrentEvent );
        }
    }

    public void StopCurrentEvent() {
        if(_currentEvent != null) {
			_currentEvent.Stop();
        }
    }

    public void CancelAllEvents() {
        if(_currentEvent != null) {
			// Listeners are cleared before Stop so it does not reach DestroyCurrentEvent, which
			// would destroy the event and could start its chain.
			_currentEvent.ClearEventNotifyEventOver();
			_currentEvent.Stop();
			_currentEvent.Destroy();
			_currentEvent = null;
        }
    }

    public void DestroyCurrentEvent() {
        if(_currentEvent != null) {
			// ChainEvent is read before Destroy releases the object. Example: an event whose
			// ChainEvent names another event starts that one next, while null or empty leaves no
			// current event.
			string nextEvent = null;
			if(_currentEvent.ChainEvent != null){
				nextEvent = _currentEvent.ChainEvent;
			}
            _currentEvent.Destroy();
			if(nextEvent != null && nextEvent != string.Empty){
				_currentEvent = _eventSpawner.PlayEvent(nextEvent,DestroyCurrentEvent);
			}else{
				_currentEvent = null;
			}
        }
    }
}
