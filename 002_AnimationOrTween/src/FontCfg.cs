/*
 * Holds a serializable pair of UIFont values, a reference font and the font callers use, exposed
 * through read-only properties.
 */
using UnityEngine;


[System.Serializable]
public partial class FontCfg
{
    //reference font
    public UIFont _referenceFont;
    //caller use this font
    public UIFont _fontToUse;
	
	
	/// <summary>
	/// Leaves both fonts unset; they are assigned through the public fields.
	/// </summary>
	public FontCfg()
	{
	}
	
	public UIFont ReferenceFont
	{
		get {
			return this._referenceFont;
		}
	}
	
	public UIFont fontToUse
	{
		get {
			return this._fontToUse;
		}
	}
}
