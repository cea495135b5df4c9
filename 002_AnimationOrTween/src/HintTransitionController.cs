/*
 * Shows one randomly chosen loading hint, with its text, sprite and two backgrounds, when a
 * transition-in finishes, and hides them again on transition out. The _alreadySet flag pairs the
 * two calls, so a repeated call in the same state does nothing.
 */
using UnityEngine;


public class HintTransitionController : MonoBehaviour {

	public GameObject _hintBg;
	public GameObject _iconBg;
	
	public LoadingHint[] _hints;


	GameObject _spriteHint;
	GameObject _textHint;
	

	bool _alreadySet;
	
		
	void Start () {
	
	}
	
	static HintTransitionController _instance;
	/// <summary>
	/// Lazily builds the singleton from a Resources prefab. The controller is searched for in
	/// children, and DontDestroyOnLoad is applied to the instantiated root so the whole UI survives
	/// scene loads.
	/// </summary>
	public static HintTransitionController Instance()
	{
		// if the _instance is null, create the prefab and hack it out to a few places
		if( _instance == null )
		{
			// instance the object and get the sticky component off it
			GameObject selfPrefab = Resources.Load( "Utils/HintTransitionUI", typeof(GameObject) ) as GameObject;
			GameObject selfObj = Instantiate( selfPrefab ) as GameObject;
			_instance = selfObj.GetComponentInChildren<HintTransitionController>();	
			DontDestroyOnLoad( selfObj );
		}
		
		return _instance;
	}
	
	public void TransitionInFinished( )
	{
		if( !_alreadySet )
		{		
			_alreadySet = true;
			
			// Random.Range with ints excludes the upper bound, so rand is an index from 0 to
			// Length-1.
			int rand = Random.Range( 0, _hints.Length );	
			_spriteHint =  _hints[rand].Sprite;
			_textHint = _hints[rand].Text;
			_textHint.gameObject.SetActive( true );
			_spriteHint.gameObject.SetActive( true );
			_hintBg.gameObject.SetActive( true );
			_iconBg.gameObject.SetActive( true );
		}
	}
	
	
	public void TransitionOut(  )
	{
		if( _alreadySet )
		{		
			_alreadySet = false;
			if(_textHint != null)
			{
			_textHint.gameObject.SetActive( false );
			}
			if(_spriteHint != null)
			{
			_spriteHint.gameObject.SetActive( false );
			}
			_hintBg.gameObject.SetActive( false );
			_iconBg.gameObject.SetActive( false );
		}
	}
	

	
}
