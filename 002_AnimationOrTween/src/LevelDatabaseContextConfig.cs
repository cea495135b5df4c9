/*
 * Settings for one named context: a range for how many words it lasts, plus power-up, enter and
 * exit words, all read through get-only properties.
 */
using System;

using UnityEngine;

[Serializable]
public class LevelDatabaseContextConfig
{
	public string _contextName = "default";
	public int _minDuration = 3;
	public int _maxDuration = 5;
	public LevelDesignWord _powerUpWord;
	public LevelDesignWord _enterWord;
	public LevelDesignWord _exitWord;

	public string ContextName
	{
		get{ return _contextName;}
	}
	
	public LevelDesignWord EnterWord
	{
		get{ return _enterWord;}
	}
	
	public LevelDesignWord ExitWord
	{
		get{ return _exitWord;}
	}
	
	public int MaxDuration
	{
		get{ return _maxDuration;}
	}
	
	public int MinDuration
	{
		get{ return _minDuration;}
	}
	
	public LevelDesignWord PowerUpWord
	{
		get{ return _powerUpWord;}
	}
	
	public int GetDuration()
	{
		// Integer Random.Range excludes its upper bound, so the +1 makes _maxDuration reachable;
		// the defaults 3 and 5 yield 3, 4 or 5.
		return UnityEngine.Random.Range(_minDuration, _maxDuration + 1);
	}
}
