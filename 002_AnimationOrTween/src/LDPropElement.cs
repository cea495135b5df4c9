/*
 * A placed prop, adding a serialized width and height to the base element data.
 */
using System;
using UnityEngine;

[Serializable]
public class LDPropElement : LDElement
{
	public float _width;
	public float _height;
	
	public float Width
	{
		get{ return _width;}
		set{ _width = value;}
	}
	
	public float Height
	{
		get{ return _height;}
		set{ _height = value;}
	}
}
