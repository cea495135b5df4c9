/*
 * Base for the zombie elements, adding a category tag string to the placed-element data.
 */
using UnityEngine;

public class LDZombieElement : LDElement
{
	public string _categoryTag;
	
	public string CategoryTag
	{
		get{ return _categoryTag;}
		set{ _categoryTag = value;}
	}
}
