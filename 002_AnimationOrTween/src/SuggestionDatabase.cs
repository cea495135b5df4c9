/*
 * An asset holding every suggestion. Reset orders them by ascending priority and clears each one's
 * trigger counts, while Sort only orders them. FindSuggestion returns the first suggestion whose
 * asset name matches, or null.
 */
using UnityEngine;
using System;

[Serializable]
public class SuggestionDatabase : ScriptableObject
{
	[SerializeField]
	public Suggestion[] _suggestions;
	
	public Suggestion[] Suggestions{
		get{
			return _suggestions;
		}
		set{
			_suggestions = value;
		}
	}
	public void Reset(){
		Array.Sort(_suggestions,CompareSuggestion);
		Array.ForEach(_suggestions,ResetSuggestion);
	}
	public void Sort(){
		Array.Sort(_suggestions,CompareSuggestion);
	}
	public void ResetSuggestion(Suggestion suggestion){
		suggestion.Reset();
	}
	public Suggestion FindSuggestion(string suggestionName){
		return Array.Find(_suggestions,
		                  delegate(Suggestion element) {
			return element.name == suggestionName;
		});
	}
	/// <summary>
	/// Null entries sort before any suggestion. Otherwise a lower Priority comes first, so priority
	/// 1 precedes priority 5.
	/// </summary>
	private static int CompareSuggestion(Suggestion x , Suggestion y){
		if(x == null){
			if(y == null){
				return 0;
			}else{
				return -1;
			}
		}else{
			if(y == null){
				return 1;
			}else{
				return x.Priority.CompareTo(y.Priority);
			}
		}
	}
}
