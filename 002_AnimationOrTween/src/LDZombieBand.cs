/*
 * Zombie band element holding an array of band moves and a flag named for looping them, both
 * serialized behind pass-through properties.
 */
using System;
using UnityEngine;

[Serializable]
public class LDZombieBand : LDZombieElement
{
	public ZombieBandBehavior.BandMove[] _bandMoves;
	public bool _loopMoves;
	
	public ZombieBandBehavior.BandMove[] BandMoves
	{
		get{ return _bandMoves;}
		set{ _bandMoves = value;}
	}
	
	public bool LoopMoves
	{
		get{ return _loopMoves;}
		set{ _loopMoves = value;}
	}
}
