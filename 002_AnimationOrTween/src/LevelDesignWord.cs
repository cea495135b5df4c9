/*
 * A ScriptableObject describing one level word: its difficulty, context name and length, plus
 * lists of placed elements split by type. GetLDElements gathers into one new list the elements of
 * all types whose z position falls inside a window. It scans the type lists in a fixed order, so
 * wanderers, bands, football and burning zombies come first, then collectables, props and roads.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class LevelDesignWord : ScriptableObject
{
	[SerializeField]
	public int _wordDifficulty;
	
	[SerializeField]
	public List<LDRoad> _roadElements;
	
	[SerializeField]
	public List<LDZombieWanderer> _wandererElements;
	
	[SerializeField]
	public List<LDZombieBand> _bandElements;
	
	[SerializeField]
	public List<LDZombieFootball> _footballElements;
	
	[SerializeField]
	public List<LDZombieBurning> _burningElements;
	
	[SerializeField]
	public List<LDCollectableElement> _collectableElements;
	
	[SerializeField]
	public List<LDPropElement> _propElements;
	
	[SerializeField]
	public string _wordContext = "default";
	
	[SerializeField]
	public float _length = 5.0f;


	public string WordContext
	{
		get{ return _wordContext;}
		set{ _wordContext = value;}
	}
	
	public int WordDifficulty
	{
		get{ return _wordDifficulty;}
		set{ _wordDifficulty = value;}
	}
	
	public float Length
	{
		get{ return _length;}
		set{ _length = value;}
	}
	
	public List<LDRoad> RoadElements
	{
		get{ return _roadElements;}
		set{ _roadElements = value; }
	}
	
	public List<LDZombieWanderer> WandererElements
	{
		get{ return _wandererElements;}
		set{ _wandererElements = value; }
	}
	
	public List<LDZombieBand> BandElements
	{
		get{ return _bandElements;}
		set{ _bandElements = value; }
	}
	
	public List<LDZombieFootball> FootballElements
	{
		get{ return _footballElements;}
		set{ _footballElements = value; }
	}
	
	public List<LDZombieBurning> BurningElements
	{
		get{ return _burningElements;}
		set{ _burningElements = value; }
	}
	
	public List<LDCollectableElement> CollectableElements
	{
		get{ return _collectableElements;}
		set{ _collectableElements = value; }
	}

	public List<LDPropElement> PropElements
	{
		get{ return _propElements;}
		set{ _propElements = value; }
	}
	
	/// <summary>
	/// The window is half-open, covering z from begin up to but not including begin + length.
	/// Example: begin 10 and length 5 take z 10 and 12.5 but not 15, which falls in the next window
	/// starting at 15. Elements are added by reference, not copied.
	/// </summary>
	public List<LDElement> GetLDElements(float begin, float length)
	{
		List<LDElement> list = new List<LDElement>();
		
		ScanElements<LDZombieWanderer>(_wandererElements, list, begin, length);
		ScanElements<LDZombieBand>(_bandElements, list, begin, length);
		ScanElements<LDZombieFootball>(_footballElements, list, begin, length);
		ScanElements<LDZombieBurning>(_burningElements, list, begin, length);
		ScanElements<LDCollectableElement>(_collectableElements, list, begin, length);
		ScanElements<LDPropElement>(_propElements, list, begin, length);
		ScanElements<LDRoad>(_roadElements, list, begin, length);
		
		return list;
	}
	
	private void ScanElements<T>(List<T> subject, List<LDElement> destiny, float begin, float length) where T : LDElement
	{
		// A null or empty list adds nothing, so element types that were never filled are skipped.
		if(subject == null || subject.Count == 0)
		{
			return;
		}
		
		foreach(T element in subject)
		{
			if(element._position.z >= begin && element._position.z < begin + length)
			{
				destiny.Add(element);
			}
		}
	}
	
}
