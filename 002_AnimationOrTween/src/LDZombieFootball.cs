/*
 * Football zombie element, adding one serialized ZombieFootballInfo value.
 */
using System;
using UnityEngine;

[Serializable]
public class LDZombieFootball : LDZombieElement
{
	public ZombieFootballInfo _footBallInfo;
	
	public ZombieFootballInfo FootBallInfo
	{
		get{ return _footBallInfo;}
		set{ _footBallInfo = value;}
	}
}
