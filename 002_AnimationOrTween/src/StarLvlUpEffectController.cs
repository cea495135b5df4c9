/*
 * Plays a star's level-up effect as a coroutine. It plays the star's own animation to its end,
 * then starts the back effect and fires FlashScreen without waiting for that effect. A white
 * overlay fades out, then all three sprites are hidden and FxFinished fires.
 */
using UnityEngine;
using System.Collections;

public class StarLvlUpEffectController : MonoBehaviour {
	//////////////////////////////////////////////////////////////////////////////
	// VARIABLES
	public UISprite _star;
	public UISprite _whiteStar;
	public UISprite _backFx;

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
		_star.enabled = true;
		Animation anim = _star.gameObject.GetComponent<Animation>();
		anim.Rewind();
		anim.Play();
		while(anim.isPlaying){
			yield return null;
		}

		_backFx.enabled = true;
		Animation fxAnim = _backFx.gameObject.GetComponent<Animation>();
		fxAnim.Rewind();
		fxAnim.Play();

		if(FlashScreen != null)
			FlashScreen();

		_whiteStar.enabled = true;
		_whiteStar.color = Color.white;
		float alpha = 1;
		// Alpha falls by one per second, so the fade from 1 lasts about a second at any frame
		// rate.
		while(alpha > 0f){
			Color lessAlpha = new Color(_whiteStar.color.r, _whiteStar.color.g, _whiteStar.color.b, alpha);
			_whiteStar.color = lessAlpha;
			alpha -= Time.deltaTime;
			yield return null;
		}
		_whiteStar.enabled = false;
		_star.enabled = false;
		_backFx.enabled = false;
		if(FxFinished != null) FxFinished();
	}
}
