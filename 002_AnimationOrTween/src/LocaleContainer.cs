/*
 * Scene component mapping language codes to language config assets, which LocaleManager prefers
 * over loading one from Resources.
 */
using UnityEngine;
using System;

public class LocaleContainer : MonoBehaviour {

    public Locale[] _locales;
    public Locale[] Locales { get { return _locales; } }

	public LangDatabaseCfg GetLocaleDataBase(string lang)
    {
        LangDatabaseCfg database = null;
        if (_locales.Length > 0)
        {
            foreach (Locale locale in _locales)
            {
                // Only the stored code is upper-cased here, so lang must come in upper case. The
                // first match wins, and no match returns null.
                if (locale.Lang.ToUpper() == lang)
                {
                    database = locale.LangDatabaseCfg;
                    break;
                }
            }
        }

        return database;
    }

    [Serializable]
    public class Locale
    {
        public string _lang;
        public LangDatabaseCfg _langDatabaseCfg;

        public LangDatabaseCfg LangDatabaseCfg { get { return _langDatabaseCfg; } }
        public string Lang { get { return _lang; } }
    }
}
