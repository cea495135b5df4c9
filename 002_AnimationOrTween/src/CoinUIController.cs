/*
 * Coin UI element that CoinUISpawner's pool allocates and hands out as a PoolableObject.
 */
using UnityEngine;

public class CoinUIController : PoolableObject 
{

	void Start () 
	{
		
	}
	
	public void Restart()
	{

	}

	public override void OnActivate ()
	{

	}

	void Update () 
	{
	}
}
