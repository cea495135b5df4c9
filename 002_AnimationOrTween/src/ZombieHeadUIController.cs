/*
 * Zombie head UI element that ZombieHeadUISpawner's pool allocates and hands out.
 */
using UnityEngine;

public class ZombieHeadUIController : PoolableObject 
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
