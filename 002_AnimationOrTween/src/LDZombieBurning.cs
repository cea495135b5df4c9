/*
 * Burning zombie element, adding one serialized ZombieBurningInfo value to the zombie data.
 */
using System;
using UnityEngine;

[Serializable]
public class LDZombieBurning : LDZombieElement
{
	public ZombieBurningInfo _zombieBurningInfo;

	public ZombieBurningInfo BurningInfo
	{
		get{ return _zombieBurningInfo;}
		set{ _zombieBurningInfo = value;}
	}
}
