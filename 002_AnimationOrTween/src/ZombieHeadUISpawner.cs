/*
 * Keeps one pool of zombie head UI elements, created on this GameObject in Awake and reached
 * through the static Instance. Callers allocate from a model before acquiring elements; the pool
 * is cleared on quit.
 */
using UnityEngine;

public class ZombieHeadUISpawner : MonoBehaviour 
{
	public static ZombieHeadUISpawner Instance {get; private set;}

	private ObjectPool<ZombieHeadUIController> _objectPool;

	void Start () 
	{
		
	}
	
	void Awake ()
	{
		_objectPool = new ObjectPool<ZombieHeadUIController>(gameObject, false);
		// Each Awake overwrites Instance, so the spawner that woke last wins.
		Instance = this;
	}

	public void OnApplicationQuit() 
	{
		_objectPool.ClearAll();
	}

	public void AllocateZombieHeadsUI(ObjectPoolModel model) 
	{
		_objectPool.Allocate(model);
	}

	

	void Update () 
	{
	}

	public ZombieHeadUIController AcquireZombieHeadUI(PoolableObject head)
	{
		return _objectPool.AcquireObject(head);
	}


}
