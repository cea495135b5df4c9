/*
 * An asset for a single suggestion: priority, display texts, method names and triggers, each keyed
 * by a situation string. NotifyTrigger counts occurrences of a situation. VerifyActivation reports
 * when a non-counter trigger has reached its Number, and VerifyCounter does the same for counter
 * triggers. NotifyActivation clears the counts unless the suggestion is one-shot. ConvertToString
 * writes the name and the counts.
 */
using UnityEngine;
using System;

public class Suggestion : ScriptableObject
{
	public int _priority;
	public SuggestionTrigger[] _triggers;
	public string _suggestionText;
	public string _highLightedText;
	public string _targetMethod;
	public string _notNowMethod;
	public bool _oneShotTrigger;
	public bool _byPassPopup;
	public bool _nonInGameTrigger = true;
	public string _notNowButtonText;
	public string _showMeButtonText;
	public string HighLightedText{
		get{
			return _highLightedText;
		}
		set{
			_highLightedText = value;
		}

	}
	public int Priority{
		get{
			return _priority;
		}
		set{
			_priority = value;
		}
	}
	public string SuggestionText{
		get{
			return _suggestionText;
		}

		set{
			_suggestionText = value;
		}
	}
	public string TargetMethod{
		get{
			return _targetMethod;
		}

		set{
			_targetMethod = value;
		}
	}
	public string NotNowMethod{
		get{
			return _notNowMethod;
		}
		
		set{
			_notNowMethod = value;
		}
	}
	public SuggestionTrigger[] Triggers{
		get{
			return _triggers;
		}
		
		set{
			_triggers = value;
		}
	}
	public bool ByPassPopup{
		get{
			return _byPassPopup;
		}
		
		set{
			_byPassPopup = value;
		}
	}
	public bool NonInGameTrigger{
		get{
			return _nonInGameTrigger;
		}
		set{
			_nonInGameTrigger = value;
		}
	}
	public string NotNowButtonText{
		get{
			return _notNowButtonText;
		}
	}
	public string ShowMeButtonText{
		get{
			return _showMeButtonText;
		}
	}
	void Start () {
	
	}
	

	void Update () {
	
	}
	public void Reset(){
		foreach(SuggestionTrigger trigger in Triggers){
			trigger.Count = 0;
		}
	}
	/// <summary>
	/// Situations with no matching trigger are ignored.
	/// </summary>
	public void NotifyTrigger(string situation){
		SuggestionTrigger trigger = GetTrigger(situation);
		if(trigger != null){
			// Normal triggers stop counting at Number; for example, with Number 3 the count rises
			// 0, 1, 2, 3 and then stays. One-shot triggers keep counting past it.
			if(trigger.Count < trigger.Number || _oneShotTrigger){
				trigger.Count++;
			}
		}
	}
	public bool VerifyActivation(){
		bool hasToPlayStartPopUp = false;
		foreach(SuggestionTrigger suggestionTrigger in _triggers){
			// For a one-shot suggestion, once a trigger's count is above Number the check fails.
			// Example with Number 3: the first qualifying check returns true and raises the count
			// to 4, and every later check returns false.
			if(_oneShotTrigger && suggestionTrigger.Count > suggestionTrigger.Number){
				return false;
			}
			// Triggers are checked in array order, and the first qualifying non-counter trigger
			// ends the loop.
			if(suggestionTrigger.Count >= suggestionTrigger.Number && !suggestionTrigger.Counter ){
				hasToPlayStartPopUp = true;
				if(_oneShotTrigger){
					suggestionTrigger.Count++;
				}
				break;
			}
		
		}
		return hasToPlayStartPopUp;
	}
	/// <summary>
	/// Counts of a normal suggestion go back to 0, so each trigger has to reach Number again before
	/// the next activation.
	/// </summary>
	public void NotifyActivation(){
		if(!_oneShotTrigger){
			foreach(SuggestionTrigger suggestionTrigger in _triggers){
				suggestionTrigger.Count = 0;
			}
		}
	}
	public bool VerifyCounter(){
		bool counterOver = false;
		foreach(SuggestionTrigger suggestionTrigger in _triggers){
			if(suggestionTrigger.Count >= suggestionTrigger.Number && suggestionTrigger.Counter){
				counterOver = true;
				break;
			}
			
		}
		return counterOver;
	}
	/// <summary>
	/// Array.Find returns the first trigger with a matching situation, or null when none matches.
	/// </summary>
	public SuggestionTrigger GetTrigger(string situation){
		return Array.Find(_triggers,
		                  delegate(SuggestionTrigger element) {
			return element.Situation == situation;
		});
	}
	/// <summary>
	/// Produces the asset name followed by each trigger count, every value ending with a semicolon.
	/// Example: name Boost with counts 2 and 0 gives "Boost;2;0;".
	/// </summary>
	public String ConvertToString(){
		string suggestionInfo = string.Empty;
		suggestionInfo += name + ";";
		for(int i = 0;i < _triggers.Length;i++){
			suggestionInfo += _triggers[i].Count +";";
		}		
		return suggestionInfo;
	}
}
