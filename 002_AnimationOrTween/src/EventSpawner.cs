/*
 * Owns a pool of event objects prefilled from _eventModels at Start, and hands them out by name
 * with an optional finish listener attached.
 */
using UnityEngine;

public class EventSpawner : MonoBehaviour {
    public ObjectPoolModel[] _eventModels;
    ObjectPool<EventController> _objectPool;

    void Start() {
        //preallocates all the objects specify in the eventmodels
        _objectPool.AllocateAll(_eventModels);
    }

    void Awake() {
        _objectPool = new ObjectPool<EventController>(gameObject,false);
    }

    public void OnApplicationQuit() {
        _objectPool.ClearAll();
    }

    void Update() {
    }
    
	public EventController PlayEvent(string eventName, System.Action notifyFinishEvent = null)
	{
	    EventController e = _objectPool.AcquireObject(eventName);
		if(notifyFinishEvent != null)
		{
			// The listener is added on each acquisition and accumulates with any others until
			// cleared.
			e.AddEventNotifyEventOver(notifyFinishEvent);
		}
		return e;
	}
}
