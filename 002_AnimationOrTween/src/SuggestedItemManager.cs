/*
 * Runs the suggestion system. Each situation reported to NotifyTrigger goes to every suggestion in
 * a database loaded from Resources. The first suggestion that becomes active is acted on: it
 * grants a special offer, sends a message to the ads manager, or shows a popup. Trigger counts are
 * saved after each notification and can be restored from strings through LoadSuggestion. Instance
 * calls Load before returning whenever the cached instance is missing, even when a manager already
 * exists in the scene.
 */
using UnityEngine;

public class SuggestedItemManager : MonoBehaviour {
	
	private static SuggestedItemManager _instance = null;
	private SuggestionDatabase _suggestionDatabase ;
	private BetterList<Suggestion> _suggestionHelper ;
	public static SuggestedItemManager Instance {
        get {
            if (!_instance) {
                _instance = FindObjectOfType( typeof( SuggestedItemManager ) ) as SuggestedItemManager;
                if (!_instance) {
					GameObject managerObject = new GameObject();
                    managerObject.name = "SuggestedItemManager";
                    _instance = managerObject.AddComponent( typeof( SuggestedItemManager ) ) as SuggestedItemManager;
                }
                
				_instance.Load() ;
            }
            return _instance;
        }
    }
	
	public void Load()
    {
        if ( _suggestionDatabase == null )
        {
			_suggestionDatabase = Resources.Load( "Suggestion/SuggestionDatabase", typeof( SuggestionDatabase )) as SuggestionDatabase;
			PlayerSaveUtil.Instance.LoadSuggestions() ;
			_suggestionHelper = new BetterList<Suggestion>();
        }
		
    }
	
	public void Reset()
	{
		_suggestionDatabase.Reset();
	}
	
	/// <summary>
	/// Expects the name, then one count per trigger, then one more field, all separated by
	/// semicolons. "A;3;1;" splits into four parts, so a suggestion with two triggers gets counts 3
	/// and 1, and the empty last part is skipped. A non-numeric count makes int.Parse throw.
	/// </summary>
	public bool LoadSuggestion(string suggestionParse)
	{
		bool success = true;
		string[] splitted = suggestionParse.Split(';');
		
		string suggestionName = splitted[0];
		
		Suggestion suggestionLoaded = _suggestionDatabase.FindSuggestion(suggestionName);
		
		// An unknown name or a mismatched number of counts leaves all counts untouched and returns
		// false.
		if(suggestionLoaded == null || suggestionLoaded.Triggers.Length != splitted.Length - 2)
		{
			success = false;
		}
		else
		{
			for (int i = 1; i< splitted.Length -1; i++)
			{
				suggestionLoaded.Triggers[i-1].Count = int.Parse(splitted[i]);
			}
		}
		return success;
	}
	
	public bool IsShowingPopup()
	{
		return SuggestedPopupController.Instance.gameObject.activeSelf;
	}
	
	public void NotifyTrigger(string situation)
    {
        _suggestionHelper.Clear() ;
        for(int i = 0 ; i < _suggestionDatabase.Suggestions.Length ; i++)
        {
            var suggestion = _suggestionDatabase.Suggestions[i] ;
            suggestion.NotifyTrigger(situation) ;
            
            // NotifyActivation runs when VerifyCounter passes and again when VerifyActivation
            // passes. Only the second case adds the suggestion to this call's candidates.
            if(suggestion.VerifyCounter())
            {
                suggestion.NotifyActivation();
            }
                
            if(suggestion.VerifyActivation())
            {
                suggestion.NotifyActivation();
                _suggestionHelper.Add(suggestion) ;
            }
        }
		
		// Counts are saved on every notification, whether or not anything activated.
		PlayerSaveUtil.Instance.SaveSuggestions(_suggestionDatabase.Suggestions) ;
		
		// Only the first candidate, in database order, is acted on. One flagged NonInGameTrigger
		// waits while a game is running, but goes ahead when there is no GameManager.
		if (_suggestionHelper.size > 0)
		{
			var activableSuggestion = _suggestionHelper[0] ;
			
			if( !activableSuggestion.NonInGameTrigger || GameManager.Instance == null || !GameManager.Instance.IsGameRunning())
			{
				ActivateSuggestion(activableSuggestion);
			}
		}
    }
	
	void ActivateSuggestion(Suggestion suggestion)
	{
		var suggestionToOffer = suggestion as SpecialOfferTrigger ;
		
		if(suggestionToOffer != null)
		{
			SpecialOfferManager.Instance.AquireSpecialOffer(suggestionToOffer.PackOnTrigger);
		}
		else if(suggestion.ByPassPopup)
		{
			Debug.Log("trigger reached, will call function " + suggestion.TargetMethod);
			AdsManager.Instance.gameObject.SendMessage(suggestion.TargetMethod);
		}
		else
		{
			// A null or empty button text falls back to the default localized key.
			string showMeText = (suggestion.ShowMeButtonText == null || suggestion.ShowMeButtonText == string.Empty)? 
								LocaleManager.GetString("showMe") : LocaleManager.GetString(suggestion.ShowMeButtonText) ;
			
			string notNowText = (suggestion.NotNowButtonText == null || suggestion.NotNowButtonText == string.Empty)? 
								LocaleManager.GetString("notNow") : LocaleManager.GetString(suggestion.NotNowButtonText) ;
			
			SuggestedPopupController.Instance.CreateSuggestPopUp(suggestion.name, suggestion.SuggestionText, showMeText, notNowText, suggestion.TargetMethod, suggestion.NotNowMethod);
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

/// <summary>
/// Serializable, so Unity stores the public fields inside the suggestion assets. _count is private
/// and therefore not serialized; it is set at runtime, and by LoadSuggestion through Count.
/// </summary>
[System.Serializable]
public class SuggestionTrigger
{
    public int _number;             //number of concurrent triggers to activate
	public bool _counter;			//if set will be counted as "times notified" instead of number of concurrent triggers satisfied
    private int _count;             //number of concurrent triggers counted
    public string _situation = "none"; 	//situation to count
	
    public int Count {get {return _count;} set{_count = value;}}
	public int Number {get{return _number;}}
    public string Situation {get{return _situation;}}
    public bool Counter {get{return _counter;} set{_counter = value;}} 
}
