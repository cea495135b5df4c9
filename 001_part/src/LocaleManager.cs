using UnityEngine;
using System.Collections.Generic;

public static class LocaleManager
{	
	private static bool _initialized = false;	
	private static Dictionary<string, string> _textTable;

	private static string _currentLang;
	private static FontCfg[] _currentFontCfg;
	private static string _currentDefaultFont;
	
	public static bool Initialized{get { return _initialized;}}
	
	public static string CurrentLang {get { return _currentLang;}}
	public static FontCfg[] CurrentFontCfg {get { return _currentFontCfg;}}
	
	// Carrega DataBases de Textos(Língua) no jogo
    public static void LoadDatabase(string lang = "")
    {	
		if(string.IsNullOrEmpty(lang))
		{
		 	lang = CurSystemLang;
		    Debug.Log(lang);
		}
		
		// Stays false if no database is found, so GetString then returns keys unchanged.
		_initialized = false;
		LangDatabaseCfg cfg = null;
		
		LocaleContainer container = (LocaleContainer) GameObject.FindObjectOfType(typeof(LocaleContainer));
		if(container != null)
		{
			cfg = container.GetLocaleDataBase(lang.ToUpper());
		}
		else
		{
			//load database from resources if no container is in the scene
			cfg = Resources.Load("Databases/Locale/LocaleCfg/LangDatabaseCfg"+ lang.ToUpper(), typeof(LangDatabaseCfg)) as LangDatabaseCfg; 
		}
        
		if(cfg != null)
		{
			// Kept in the caller's casing; LocaleTexture compares it case-sensitively.
			_currentLang = lang;
        	LoadDatabase(cfg);
		}
		else
		{
			Debug.LogError("lang database " + lang + " not found.");
		}
    }
	
	public static void LoadDatabase(LangDatabaseCfg database)
	{
		if(_textTable == null)
		{
			_textTable = new Dictionary<string, string>();
		}
			
		// Merged into the existing table: matching keys are overwritten, and keys only in an
		// earlier language remain.
		foreach(LocaleTextEntry textEntry in database.LangDB.stringTable)
		{
			_textTable[textEntry.key] = textEntry.text;
		}
				
		_currentFontCfg = database.FontCfg;
		_currentDefaultFont = database.DefaultFont;
		_initialized = true;
	}
	
	private static void LoadAditionalFile(string file)
	{
		IDictionaryLanguageParser parser = DictionaryParserCreator.Create(file);

		if (parser != null)
		{			
			if(_textTable == null)
			{
				_textTable = new Dictionary<string, string>();
			}
			
			List<LocaleTextEntry> textEntries = parser.Parse(file);
			foreach(LocaleTextEntry textEntry in textEntries) 
			{
				_textTable[textEntry.key] = textEntry.text;
			}			
		}
	}
		
	/// <summary>
	/// Returns the key itself when it is null or empty, before loading, or when it is missing.
	/// </summary>
	public static string GetString(string key)
	{
		string str = key;
		
		if(!string.IsNullOrEmpty(key) && _initialized)
		{
			if(_textTable.ContainsKey(key))
			{
				str = _textTable[key];
			}
		}	
			
		return str;
	}
	
	public static string GetUnformattedString(string key)
	{
        string str = null;
		
		str = GetString(key);
		
		if(str == null)
        {
            return key;
        }
		
        int i = 0;
        // Each "[#" starts a nine-character tag, e.g. "ab[#1234567]cd" becomes "abcd"; fewer than
        // seven characters after "[#" makes Remove throw.
        while(str.Contains("[#"))
        {
            i = str.IndexOf("[#");
            str = str.Remove(i, 9);
        }
        return str;
	}
		
	public static FontCfg GetFontCfg(string fontName)
	{
		FontCfg fontCfg = null;
		FontCfg defaultFontCfg = null;
		
		if(_currentFontCfg != null)
		{
			// On repeated names the last match wins; null when neither name matches.
			foreach(FontCfg cfg in _currentFontCfg)
			{
				if(cfg.Name == fontName)
				{
					fontCfg = cfg;		
				}
				
				if(cfg.Name == _currentDefaultFont)
				{
					defaultFontCfg = cfg;
				}
			}		
			
			if(fontCfg == null)
			{
				fontCfg = defaultFontCfg;
			}
		}
		else
		{
			Debug.LogWarning("CurrentFontCfg not ready!");
		}			
		
		return fontCfg;
	}

	public static string CurSystemLang
	{
		get
		{
			string lang = string.Empty;
			lang = Application.systemLanguage.ToString();
			
			// Only Portuguese maps to PT; every other system language becomes EN.
			if(lang.Equals("Portuguese"))
			{
				lang = "pt";
			}
			else
			{
				lang = "en";
			}
			
			return lang.ToUpper();
		}
	}
}
