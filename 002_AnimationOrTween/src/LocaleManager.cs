using UnityEngine;
using System;
using System.Collections.Generic;

public static partial class LocaleManager
{
    static bool _initialized = false;
    public static bool Initialized { get { return _initialized; } }

    static Dictionary<string, string> _textTable;
    static String _currentLang;

	public static string CurrentLang { get { return _currentLang; } }

    static FontCfg[] _currentFontCfg;
    public static FontCfg[] CurrentFontCfg { get { return _currentFontCfg; } }

    static string _currentDefaultFont;

    public static void LoadDatabase(string lang = "")
    {
        if (string.IsNullOrEmpty(lang))
        {
            lang = CurSystemLang;
            Debug.Log(lang);
        }

        _initialized = false;
        LangDatabaseCfg langCfg = null;

        // Se tiver a base de dados setada na cena, usa ela
        LocaleContainer cont = (LocaleContainer)UnityEngine.Object.FindObjectOfType(typeof(LocaleContainer));
        if (cont != null)
        {
            langCfg = cont.GetLocaleDataBase(lang.ToUpper());
        }
        else
        {
            langCfg = Resources.Load("Databases/Locale/LocaleCfg/LangDatabaseCfg" + lang.ToUpper(), typeof(LangDatabaseCfg)) as LangDatabaseCfg;
        }

        if (langCfg != null)
        {
            foreach(FontCfg fontCfg in langCfg.FontCfg)
            {
                fontCfg.ReferenceFont.replacement = fontCfg.fontToUse;
            }

            _currentLang = lang;
            LoadDatabase(langCfg);
        }
        else
        {
            Debug.LogError("lang database " + lang + " not found.");
        }
    }

    public static void LoadDatabase(LangDatabaseCfg database)
    {
        if (_textTable == null)
        {
            _textTable = new Dictionary<string, string>();
        }
        _textTable.Clear();

        foreach (LocaleTextEntry entry in database.LangDB.stringTable) {
            _textTable[entry.key] = entry.text;
        }

        _currentFontCfg = database.FontCfg;
        _currentDefaultFont = database.DefaultFont;

        _initialized = true;
    }

    static void LoadAditionalFile(string file)
    {
        IDictionaryLanguageParser dictionaryParser = DictionaryParserCreator.Create(file);
        if (dictionaryParser != null)
        {
            if (_textTable == null)
            {
                _textTable = new Dictionary<string, string>();
            }

            List<LocaleTextEntry> localeTextEntries = dictionaryParser.Parse(file);
            foreach (LocaleTextEntry entry in localeTextEntries)
            {
                _textTable[entry.key] = entry.text;
            }
        }
    }

    public static string GetString(string key)
    {
        string result = key;

        if (!string.IsNullOrEmpty(key) && _initialized)
        {
            if (_textTable.ContainsKey(key))
            {
                result = _textTable[key];
            }
        }

        return result;
    }

    public static string GetUnformattedString(string key) {
        string result = null;

        result = GetString (key);
        if (result == null)
            return key;

        // Removes any string formatting used to colorize text
        int index = 0;
        while (result.Contains ("[#")) {
            index = result.IndexOf ("[#");
            result = result.Remove (index, 9);
        }

        return result;
    }

	public static string CurSystemLang {
		get {
		    string result = string.Empty;
			#if UNITY_ANDROID && !UNITY_EDITOR
			AndroidJavaClass java_Utillocale = new AndroidJavaClass ("java/util/Locale");
			AndroidJavaObject java_LanguageDefaultLocale = java_Utillocale.CallStatic<AndroidJavaObject> ("getDefault");
			AndroidJavaObject java_LocaleUS = java_Utillocale.GetStatic<AndroidJavaObject> ("US");
			string java_LanguageDisplayLanguage = java_LanguageDefaultLocale.Call<string> ("getDisplayLanguage", java_LocaleUS);

			SystemLanguage systemLanguage;
			try {
			    systemLanguage = (SystemLanguage) Enum.Parse(typeof(SystemLanguage), java_LanguageDisplayLanguage);
			}
			catch {
			    systemLanguage = SystemLanguage.Unknown;
			}
			result = systemLanguage.ToString();
			#else
			result = Application.systemLanguage.ToString ();
			#endif

			Debug.Log("SELECTED LANGUAGE: " + result);

			if (result.Equals ("Chinese"))
				result = "zh";
			else if (result.Equals ("Japanese"))
				result = "ja";
			else if (result.Equals ("Korean"))
				result = "ko";
			else if (result.Equals ("Russian"))
				result = "ru";
			else if (result.Equals ("Portuguese"))
				result = "pt";
			else if (result.Equals ("French"))
				result = "fr";
            else if (result.Equals("Spanish"))
                result = "es";
			else
				result = "en";
			
			return result.ToUpper();
		}
	}
}
