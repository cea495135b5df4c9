/*
 * Base data for every element placed in a level word: a prefab name, a position and a rotation,
 * kept as serialized public fields behind plain properties.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class LDElement
{
	public string _prefabModel;
	public Vector3 _position;
	public Quaternion _rotation;
	
	public string PrefabModel
	{
		get{ return _prefabModel;}
		set{ _prefabModel = value;}
	}
	
	public Vector3 Position
	{
		get{ return _position;}
		set{ _position = value;}
	}
	
	public Quaternion Rotation
	{
		get{ return _rotation;}
		set{ _rotation = value;}
	}
}
