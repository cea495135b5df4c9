/*
 * Per-language asset pairing a string table with a default font name and the font replacements
 * that LocaleManager applies on load.
 */
using UnityEngine;

public class LangDatabaseCfg : ScriptableObject {
    public LangDatabase _langDB;
    public string _defaultFont;	
    public FontCfg[] _fontCfg;

    public LangDatabase LangDB { get { return _langDB; }}
    public string DefaultFont { get { return _defaultFont; } }
    public FontCfg[] FontCfg { get { return _fontCfg; } }

}
