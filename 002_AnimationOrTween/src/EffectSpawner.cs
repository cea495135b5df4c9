/*
 * Maps tags set in the inspector to Effect prefabs, preloads instances in an ObjectPool and hands
 * out pooled instances by tag. Awake builds the pool and the dictionary before publishing
 * Instance. The tag-based Allocate methods skip prefabs the pool already reports as allocated. The
 * Acquire methods return null when no tag matches. OnApplicationQuit clears the whole pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectSpawner : MonoBehaviour {
	// Data structures
	[System.Serializable]
	public class EffectTag {
		public string _tag;
		public Effect _effect;

		public string Tag {
			get {return _tag;}
		}

		public Effect Effect {
			get { return _effect; }
		}
	}
	public EffectTag[] _effectsTags;

	// Public members
	public int _effectsPreloadedDefault = 10;
	
	// Private members
	private ObjectPool<Effect> _objectPool;

	private Dictionary<string, Effect> _effectDictionary;

	// Properties
	public static EffectSpawner Instance { get; private set; }

	// Awake is called when the script instance is being loaded.
	private void Awake() {
		_objectPool = new ObjectPool<Effect>(gameObject, false);
		_effectDictionary = new Dictionary<string, Effect>();
		PopulateDictionary();
		// Instance is set only after the dictionary is filled, so callers reaching it through
		// Instance see every tag.
		Instance = this;
	}

	private void Start() {
	}

	public void OnApplicationQuit()
	{
		_objectPool.ClearAll();
	}

	private void PopulateDictionary() {
		foreach (EffectTag effectTag in _effectsTags) {
			// Dictionary.Add throws on a repeated tag or a null tag, so each inspector entry needs
			// a unique, non-null tag.
			_effectDictionary.Add(effectTag.Tag, effectTag.Effect);
		}
	}

	public void AllocateShootEffects(string tagPrefix) {
		AllocateShootEffects(tagPrefix, _effectsPreloadedDefault);
	}

	public void AllocateShootEffects(string tagPrefix, int number) {
		Dictionary<string, Effect>.KeyCollection keys = _effectDictionary.Keys;
		foreach (string key in keys) {
			// This is a plain prefix match, so "Gun" covers both "Gun" and "Gun_Hit", and also
			// "Gunner".
			if (key.StartsWith(tagPrefix) && !_objectPool.IsAllocated(_effectDictionary[key])) {
				_objectPool.Allocate(_effectDictionary[key], number);
			}
		}
	}

	public void AllocateEffects(string tag) {
		AllocateEffects(tag, _effectsPreloadedDefault);
	}

	public void AllocateEffects(string tag, int number) {
		if (_effectDictionary.ContainsKey(tag) && !_objectPool.IsAllocated(_effectDictionary[tag])) {
			_objectPool.Allocate(_effectDictionary[tag], number);
		}
	}

	public void AllocateEffects(Effect effect) {
		AllocateEffects(effect, _effectsPreloadedDefault);
	}

	public void AllocateEffects(Effect effect, int number) {
		// Unlike the tag overloads, this one allocates without checking IsAllocated first.
		_objectPool.Allocate(effect, number);
	}

	public Effect AcquireShootEffect(string tagPrefix, string tagSuffix) {
		string effectTag = tagPrefix + "_" + tagSuffix;

		Effect objectEffect = null;
		Effect effectPrefab = null;

		// For "Gun" and "Hit" it looks up "Gun_Hit" first, then falls back to "Gun", and returns
		// null if neither exists.
		if (_effectDictionary.ContainsKey(effectTag)) {
			effectPrefab = _effectDictionary[effectTag];
		} else if (_effectDictionary.ContainsKey(tagPrefix)) {
			effectPrefab = _effectDictionary[tagPrefix];
		}

		if (effectPrefab != null) {
			objectEffect = _objectPool.AcquireObject(effectPrefab);
		}

		return objectEffect;
	}

	public Effect AcquireEffect(string tag) {
		Effect effectPrefab = null;

		Effect objectEffect = null;

		if (_effectDictionary.ContainsKey(tag)) {
			effectPrefab = _effectDictionary[tag];
		}

		if (effectPrefab != null) {
			objectEffect = _objectPool.AcquireObject(effectPrefab);
		}

		return objectEffect;
	}

	// Update is called once per frame
	private void Update() {
	}
}
