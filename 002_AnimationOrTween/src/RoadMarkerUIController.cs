/*
 * Road marker UI element that RoadMarkerUISpawner's pool allocates and hands out.
 */
using UnityEngine;

public class RoadMarkerUIController : PoolableObject 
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
