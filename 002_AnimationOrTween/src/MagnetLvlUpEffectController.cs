/*
 * Plays a magnet icon's level-up effect as a coroutine that the caller starts with StartCoroutine.
 * A white overlay fades in, the back effect plays "magnetLvl", and FlashScreen fires. Then
 * "magnetLvlReverse" plays, the overlay flashes in and out, and FxFinished fires. Each yield waits
 * one frame.
 */
using UnityEngine;
using System.Collections;

public class MagnetLvlUpEffectController : MonoBehaviour {
	//////////////////////////////////////////////////////////////////////////////
	// VARIABLES
	public UISprite _magnet;
	public UISprite _whiteMagnet;
	public UISprite _backFx;
	public float _magnetWhiteVelocity = 0.5f;
	
	public System.Action FlashScreen;
	public System.Action FxFinished;

	//////////////////////////////////////////////////////////////////////////////
	// METHODS
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public IEnumerator ShowLevelUpEffect(){
		_whiteMagnet.enabled = true;
		_whiteMagnet.color = new Color(1f, 1f, 1f, 0);
		float alpha = 0;
		// Alpha rises by _magnetWhiteVelocity per second, so at 0.5 the fade takes about two
		// seconds. The value written last stays just under 1.
		while(alpha < 1f){
			Color moreAlpha = new Color(_whiteMagnet.color.r, _whiteMagnet.color.g, _whiteMagnet.color.b, alpha);
			_whiteMagnet.color = moreAlpha;
			alpha += Time.deltaTime * _magnetWhiteVelocity;
			yield return null;
		}
		_backFx.enabled = true;
		Animation fxAnim = _backFx.gameObject.GetComponent<Animation>();
		fxAnim.Rewind();
		fxAnim.Play("magnetLvl");
		while(fxAnim.isPlaying){
			yield return null;
		}

		if(FlashScreen != null)
			FlashScreen();

		_whiteMagnet.enabled = false;
		_magnet.enabled = true;
		fxAnim.Rewind();
		fxAnim.Play("magnetLvlReverse");
		while(fxAnim.isPlaying){
			yield return null;
		}
		_whiteMagnet.enabled = true;
		_whiteMagnet.color = new Color(1f, 1f, 1f, 0);
		alpha = 0;
		// At a fixed 10 per second, the flash lasts about 0.1 s each way. The fade-out starts from
		// whatever alpha ended the fade-in.
		while(alpha < 1f){
			Color moreAlpha = new Color(_whiteMagnet.color.r, _whiteMagnet.color.g, _whiteMagnet.color.b, alpha);
			_whiteMagnet.color = moreAlpha;
			alpha += Time.deltaTime * 10;
			yield return null;
		}
		
		while(alpha > 0f){
			Color lessAlpha = new Color(_whiteMagnet.color.r, _whiteMagnet.color.g, _whiteMagnet.color.b, alpha);
			_whiteMagnet.color = lessAlpha;
			alpha -= Time.deltaTime * 10;
			yield return null;
		}
		_magnet.enabled = true;
		_whiteMagnet.enabled = false;
		_backFx.enabled = false;
		if(FxFinished != null) FxFinished();
	}
}
