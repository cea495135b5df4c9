/*
 * Wanderer zombie element, adding one serialized ZombieWandererInfo value.
 */
using System;
using UnityEngine;

[Serializable]
public class LDZombieWanderer : LDZombieElement
{
	public ZombieWandererInfo _wandererInfo;
	
	public ZombieWandererInfo WandererInfo
	{
		get{ return _wandererInfo;}
		set{ _wandererInfo = value;}
	}
}
