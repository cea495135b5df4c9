/*
 * A road piece, adding a single float end position to the base element data.
 */
using System;
using UnityEngine;

[Serializable]
public class LDRoad : LDElement
{
	public float _endPosition;
	
	public float EndPosition
	{
		get{ return _endPosition;}
		set{ _endPosition = value;}
	}
}
