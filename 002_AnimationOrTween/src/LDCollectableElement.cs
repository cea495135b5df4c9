/*
 * Marks a placed element as collectable, adding no data to the base element.
 */
using System;
using UnityEngine;

[Serializable]
public class LDCollectableElement : LDElement
{
	public LDCollectableElement()
	{
	}
}
