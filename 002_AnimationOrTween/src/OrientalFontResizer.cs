/*
 * Start caches the attached UILabel and checks the system language code against a fixed list; for
 * those languages Update then forces the label's x and y scale to _newFontSize every frame.
 */
using UnityEngine;

public class OrientalFontResizer : MonoBehaviour
{

	public int _newFontSize;

	private bool _isOriental = false;

	private UILabel _componentLabel;

	// Use this for initialization
	void Start ()
	{
		this._componentLabel = this.gameObject.GetComponent<UILabel> ();

        string languageCode = LocaleManager.CurSystemLang;

        _isOriental = languageCode.Equals("RU") || languageCode.Equals("JA") || languageCode.Equals("KO") || languageCode.Equals("ZH") || languageCode.Equals("HANT");

    }
	
	// Update is called once per frame
	void Update ()
	{
		if (this._isOriental) {
			// Only x is compared, so a changed y alone is not reset.
			if (this._componentLabel.gameObject.transform.localScale.x != this._newFontSize) {
				this._componentLabel.gameObject.transform.localScale = new Vector3 (_newFontSize, _newFontSize, 1.0f);
			}
		}
	}
}
