/*
 * A ScriptableObject asset holding the level words, context configs and difficulty configs for one
 * vehicle type, and choosing which word comes next. Difficulty configs are read in array order as
 * consecutive spans of word counts: GetInitialWordCount sums the spans below a difficulty, and
 * GetDifficulty maps a running word count back to a span. The index-based random picker and the
 * sequential picker share _lastSelectedWord, while the context-aware picker keeps a short queue of
 * recent words to avoid repeats. OnEnable must run before any picker, because it creates the
 * helper list and the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelDatabase : ScriptableObject
{
	public ContentEnums.HeroTransformationType _databaseForVehicle;
	public LevelDatabasePowerupTriggerConfig _powerupTriggerConfig;

	public ContentEnums.HeroTransformationType DatabaseForVehicle
	{
		get { return _databaseForVehicle;}
	}

	public LevelDatabasePowerupTriggerConfig PowerupTriggerConfig
	{
		get { return _powerupTriggerConfig;}
	}


	private BetterList<int> _wordSelectionHelper;
	private BetterList<LevelDesignWord> _sortedWords;
	
	/// <summary>
	/// A value of -1 means nothing has been picked yet, so the first sequential step lands on index
	/// 0.
	/// </summary>
	private int _lastSelectedWord = -1;
	
	/// <summary>
	/// Stays empty until the context-aware picker first succeeds, and that decides between the
	/// error log and the fallback retry.
	/// </summary>
	private string _lastContext = string.Empty;
	/// <summary>
	/// Holds the recent picks that the context-aware picker excludes; with _maxWordRepeatBuffer at
	/// 2, a word is kept out of the next two picks.
	/// </summary>
	private Queue<LevelDesignWord> _lastWordsQueue;
	public int _maxWordRepeatBuffer = 2;
	
	private int _lastDifficulty;
	
	[SerializeField]
	public LevelDesignWord[] _words;
	
	[SerializeField]
	public LevelDatabaseContextConfig[] _contexts;
	
	public int _initialDificulty;
	
	[SerializeField]
	public LevelDatabaseDifficultyConfig[] _difficulties;
	
	public bool _randomWordSelection = true;
		
	public float _initialSpeed = 8.0f;
	
	public bool RandomWordSelection
	{
		get{ return _randomWordSelection;}
	}
	
	public LevelDesignWord[] Words
	{
		get{ return _words;}
		set{ _words = value;}
	}
	
	public LevelDatabaseContextConfig[] Contexts
	{
		get{ return _contexts;}
		set{ _contexts = value;}
	}
	
	public float InitialSpeed
	{
		get{ return _initialSpeed;}
		set{ _initialSpeed = value;}
	}
	
	public int InitialDificulty
	{
		get{ return _initialDificulty;}
		set{ _initialDificulty = value;}
	}
	
	public LevelDatabaseDifficultyConfig[] Difficulties
	{
		get{ return _difficulties;}
		set{ _difficulties = value;}
	}
	
	public void OnEnable()
	{
		_wordSelectionHelper = new BetterList<int>();
		_lastWordsQueue = new Queue<LevelDesignWord>();
	}
	
	/// <summary>
	/// Sums the Durations of the leading configs whose Difficulty is below the argument and stops
	/// at the first one that is not, so configs must be in ascending difficulty order. Example:
	/// difficulties 0, 1, 2 with durations 3, 4, 5 and an argument of 2 give 3 + 4 = 7.
	/// </summary>
	public int GetInitialWordCount(int difficulty)
	{
		int wordCount = 0;
		
		for(int i = 0; i < _difficulties.Length; i++)
		{
			if(difficulty > _difficulties[i].Difficulty)
			{
				wordCount += _difficulties[i].Duration;
			}
			else
			{
				break;
			}
		}
		
		return wordCount;
	}
	
	/// <summary>
	/// Adds the Durations in order and returns the first config whose running total exceeds
	/// wordCount, or the last config once the count passes the total. Example: with durations 3, 4,
	/// 5, a count of 2 gives the first, 3 gives the second (3 &lt; 7), and 20 gives the third. An
	/// empty array throws on the final index.
	/// </summary>
	public LevelDatabaseDifficultyConfig GetDifficulty(int wordCount)
	{
		int countDif = 0;
		int lastIndex = 0;
		
		for (int i = 0; i < _difficulties.Length; i++)
		{
			lastIndex = i;
			
			countDif += _difficulties[i].Duration;
			if (wordCount < countDif)
			{
				break;
			}
		}
		
		return _difficulties[lastIndex];
	}
	
	/// <summary>
	/// Linear search by ContextName that returns the first match, or null when none matches.
	/// </summary>
	public LevelDatabaseContextConfig GetContext(string context)
	{
		LevelDatabaseContextConfig result = null;
		
		for(int i = 0; i < _contexts.Length; i++)
		{
			if(_contexts[i].ContextName == context)
			{
				result = _contexts[i];
				break;
			}
		}
		
		return result;
	}
	
	//v1
	public int GetLevelDesignWord(int difficulty)
	{
		// The candidate count is zero when nothing matches; then the previous pick is repeated if
		// it is the only word at that difficulty, and -1 is returned if none is.
		int candidateIndex = 0;
		int candidateCount = 0;
		
		_wordSelectionHelper.Clear();
		
		for (int w = 0; w < _words.Length; w++)
		{
			// Skips only the previous pick, so a difficulty with a single word has no candidate
			// here.
			if (_words[w].WordDifficulty == difficulty && w != _lastSelectedWord)
			{
				_wordSelectionHelper.Add(w);
				
				candidateCount++;
			}
		}
		
		if (candidateCount > 0)
		{
			candidateIndex = UnityEngine.Random.Range(0, candidateCount);
		}
		else
		{
			UnityEngine.Debug.LogWarning("[WARNING]: Not enough words at difficulty " + difficulty);
			return (_lastSelectedWord >= 0 && _words[_lastSelectedWord].WordDifficulty == difficulty) ? _lastSelectedWord : -1;
		}
		
		// Maps the random slot back to an index into _words, which is both stored and returned.
		_lastSelectedWord = _wordSelectionHelper[candidateIndex];
		
		return _lastSelectedWord;
	}
	
	/// <summary>
	/// Steps through a copy of _words sorted by CompareWords (difficulty, then context), advancing
	/// one place per call and wrapping after the last. The copy is rebuilt whenever its size
	/// differs from _words.
	/// </summary>
	public LevelDesignWord GetSequencialLevelDesignWord()
	{
		LevelDesignWord result = null;
		
		if(_sortedWords == null)
		{
			_sortedWords = new BetterList<LevelDesignWord>();
		}
		
		if(_sortedWords.size != _words.Length)
		{
			_sortedWords.Clear();
			for(int i = 0; i < _words.Length; i++)
			{
				_sortedWords.Add(_words[i]);
			}
			
			_sortedWords.Sort(CompareWords);
		}
		
		// Example: -1 gives 0, and with 4 sorted words, 3 wraps back to 0.
		int nextPos = _lastSelectedWord + 1 >= _sortedWords.size ? 0 : _lastSelectedWord + 1;
		result = _sortedWords[nextPos];
		_lastSelectedWord = nextPos;
		
		return result;
	}
	
	//v2
	public LevelDesignWord GetLevelDesignWord(string context, int difficulty)
	{
		// Sequential mode ignores both arguments.
		if(!_randomWordSelection)
		{
			return GetSequencialLevelDesignWord();
		}
		
		LevelDesignWord result = null;
		
		int candidateIndex = 0;
		int candidateCount = 0;
		
		_wordSelectionHelper.Clear();
		
		for (int w = 0; w < _words.Length; w++)
		{
			// A word qualifies only when its difficulty and context match exactly and it is not
			// among the recent picks.
			if (_words[w].WordDifficulty == difficulty 
				&& _words[w].WordContext == context 
				&& !_lastWordsQueue.Contains(_words[w]))
			{
				_wordSelectionHelper.Add(w);
				
				candidateCount++;
			}
		}
		
		if (candidateCount > 0)
		{
			// These are stored only on success, so the fallback below always retries the last pair
			// that produced a candidate.
			_lastContext = context;
			_lastDifficulty = difficulty;
			
			candidateIndex = UnityEngine.Random.Range(0, candidateCount);
			
			result = _words[_wordSelectionHelper[candidateIndex]];
		}
		else if (_lastContext == string.Empty)
		{
			// With no earlier success to fall back on, result stays null and that null is enqueued
			// below.
			UnityEngine.Debug.LogError("[ERROR]: There are no words in initial difficulty "+difficulty+", context "+context);
		}
		else
		{
			UnityEngine.Debug.LogWarning("[WARNING]: Not enough words at difficulty "+difficulty+", context "+context+". Retrieving words from previous difficulty and context ("+ _lastDifficulty+", "+_lastContext+")");
			// Each nested call enqueues its own pick, so this pick is queued twice and takes two
			// queue slots. When the fallback itself finds nothing, its words are all recent picks:
			// the oldest is let back in, so the retry ends.
			if (context == _lastContext && difficulty == _lastDifficulty && _lastWordsQueue.Count > 0)
			{
				_lastWordsQueue.Dequeue();
			}
			result = GetLevelDesignWord(_lastContext, _lastDifficulty);
		}
		
		// Each call enqueues once, including fallback and null results, and the queue is then
		// trimmed back to _maxWordRepeatBuffer.
		_lastWordsQueue.Enqueue(result);
		
		if(_lastWordsQueue.Count > _maxWordRepeatBuffer)
		{
			_lastWordsQueue.Dequeue();
		}
		
		return result;
	}
	
	/// <summary>
	/// Same lookup as GetContext, done through Array.Find, which yields null when nothing matches.
	/// </summary>
	private LevelDatabaseContextConfig GetContextConfig(string contextName)
	{
		return Array.Find(_contexts, element => element.ContextName == contextName);
	}
	
	/// <summary>
	/// Puts nulls first, then orders by WordDifficulty ascending, then by WordContext using string
	/// CompareTo.
	/// </summary>
	private static int CompareWords(LevelDesignWord x, LevelDesignWord y)
	{
		if (x == null)
		{
			if (y == null)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		else
		{
			// If x is not null...
			// 
			if (y == null)
			{
				// ...and y is null, x is greater.
				return 1;
			}
			else
			{
				// ...and y is not null, compare the wordDifficulties.
				//
				int wordDifficultyCompare = x.WordDifficulty.CompareTo(y.WordDifficulty);
				
				if(wordDifficultyCompare != 0)
				{
					// If the wordDifficulties differ...
					
					// ...return the wordDifficulties comparison results.
					return wordDifficultyCompare;
				}
				else
				{
					// ...compare the wordContexts.
					
					return x.WordContext.CompareTo(y.WordContext);
				}
			}
		}
	}
	
}
