/*
 * Keeps one pool of coin UI elements, built on this GameObject in Awake and reached through the
 * static Instance. Callers first allocate elements from a model, then acquire them one at a time;
 * the pool is cleared when the application quits.
 */
using UnityEngine;

public class CoinUISpawner : MonoBehaviour 
{
	public static CoinUISpawner Instance {get; private set;}

	private ObjectPool<CoinUIController> _objectPool;


	void Start () 
	{
		
	}
	
	void Awake ()
	{
		_objectPool = new ObjectPool<CoinUIController>(gameObject, false);
		// Each Awake overwrites Instance, so callers reach the spawner that woke most recently.
		Instance = this;
	}

	public void OnApplicationQuit() 
	{
		_objectPool.ClearAll();
	}

	public void AllocateCoinUI(ObjectPoolModel model) 
	{
		_objectPool.Allocate(model);
	}

	void Update () 
	{
	}

	public CoinUIController AcquireCoinUI(PoolableObject coin)
	{
		return _objectPool.AcquireObject(coin);
	}

}
