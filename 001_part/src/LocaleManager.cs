/*
 * Looks up a font setup by name in the current list, falling back to the default font's entry.
 */
using UnityEngine;

public static partial class LocaleManager
{	
	public static FontCfg GetFontCfg(string fontName)
	{
		FontCfg fontCfg = null;
		FontCfg defaultFontCfg = null;
		
		if(_currentFontCfg != null)
		{
			foreach(FontCfg cfg in _currentFontCfg)
			{
				if(cfg.Name == fontName)
				{
					// With duplicate names, the last match wins.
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
		
		// Null when neither name matches or the list is unset.
		return fontCfg;
	}
}
