/*
 * Holds one situation's target Number and its running Count. Count is private, so Unity does not
 * serialize it, and it lives only at runtime.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AchievementTrigger
{
	public int _number;
	private int _count;
	public bool _counter;
	public string _situation = "none";

	public int Count 
	{
		get
		{
			return _count;
		}
		set
		{
			_count = value;
		}
	}

	public int Number 
	{
		get
		{
			return _number;
		}
	}

	public string Situation 
	{
		get
		{
			return _situation;
		}
	}

	public bool Counter
	{
		get
		{
			return _counter;
		}
		set
		{
			_counter = value;
		}
	}
}
