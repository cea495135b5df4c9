using UnityEngine;

//Classe De Cont´ainner de dados de localiza'ção (DataBases de localiza'ção)
public class LocaleContainer : MonoBehaviour {
	
	//Esta array deve Cont´er Todas as localiza´çßes De Texto (Lang Databases for all locals)
	public Locale[] _locales;
	
	public Locale[] Locales {get { return _locales;}}
	
	/// <summary>
	/// Expects lang already uppercase, since only the stored Lang is uppercased before comparing.
	/// The first matching entry wins; null when nothing matches.
	/// </summary>
	public LangDatabaseCfg GetLocaleDataBase(string lang)
    {		
		LangDatabaseCfg ret = null;
		
		if(_locales.Length > 0)
		{
			foreach(Locale locale in _locales)
			{
				if(locale.Lang.ToUpper() == lang)
				{
					ret = locale.LangDatabaseCfg;
					break;
				}
			}
		}
		
		return ret;
	}
	
	[System.Serializable]
	public class Locale
	{
		public string _lang; //Platform lang (i.e. En, Pt, Ja)
		public LangDatabaseCfg _langDatabaseCfg; //Lang database reference
		
		public LangDatabaseCfg LangDatabaseCfg {get { return _langDatabaseCfg;}}
		public string Lang {get { return _lang;}}
	}
}
