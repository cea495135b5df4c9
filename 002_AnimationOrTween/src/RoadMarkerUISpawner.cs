/*
 * Keeps one pool of road marker UI elements, built on this GameObject in Awake and reached through
 * the static Instance. Callers allocate elements from a model, then acquire them; the pool is
 * cleared when the application quits.
 */
using UnityEngine;

public class RoadMarkerUISpawner : MonoBehaviour 
{
	public static RoadMarkerUISpawner Instance {get; private set;}

	private ObjectPool<RoadMarkerUIController> _objectPool;

	void Start () 
	{
		
	}
	
	void Awake ()
	{
		_objectPool = new ObjectPool<RoadMarkerUIController>(gameObject, false);
		// Each Awake overwrites Instance, so the spawner that woke last is the one reached.
		Instance = this;
	}

	public void OnApplicationQuit() 
	{
		_objectPool.ClearAll();
	}

	public void AllocateRoadMarkerUI(ObjectPoolModel model) 
	{
		_objectPool.Allocate(model);
	}

	void Update () 
	{
	}

	public RoadMarkerUIController AcquireRoadMarkerUI(PoolableObject roadMarker)
	{
		return _objectPool.AcquireObject(roadMarker);
	}
}
