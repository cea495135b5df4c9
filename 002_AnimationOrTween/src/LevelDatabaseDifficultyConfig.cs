using System;
using System.Linq;

using UnityEngine;

[Serializable]
public class LevelDatabaseDifficultyConfig
{
	public int _difficulty;
	public int _duration = 3;
	
	public string[] _contexts;
	
	public float _speedMultiplier = 1.0f;
	
	public float SpeedMultiplier
	{
		get
		{
			return _speedMultiplier;
		}
		set
		{
			_speedMultiplier = value;
		}
	}
	
	public int Difficulty
	{
		get
		{
			return _difficulty;
		}
	}
	
	public int Duration
	{
		get
		{
			return _duration;
		}
	}
	
	public string[] Contexts
	{
		get
		{
			return _contexts;
		}
	}

	/// <summary>
	/// Pick a random context from the <see cref="_contexts"/> array. 
	/// The picked context is guaranteed not to be the same as the parameter. 
	/// If the array only contains one element, however, this element will always be returned.
	/// </summary>
	/// <param name="currentContext">
	/// The current context.
	/// </param>
	/// <returns>
	/// The next context to be selected from the _context array.
	/// </returns>
	public string GetNextContext(string currentContext = "")
	{
		int contextCount = _contexts.Length;
		// An empty currentContext always returns the first entry; an empty array throws here.
		if (contextCount == 1 || currentContext == string.Empty)
		{
			return _contexts[0];
		}
		
		// An unknown context gives -1, so the result can then be any entry, the first included.
		int nextIndex = Array.IndexOf(_contexts, currentContext);
		// An offset from 1 to count-1 never wraps back to the same index. Example: 3 contexts at
		// index 1 plus 2 gives (3 % 3) = 0.
		nextIndex += UnityEngine.Random.Range(1, contextCount);
		nextIndex %= _contexts.Length;
		return _contexts[nextIndex];
	}
	
}
