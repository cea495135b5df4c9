/*
 * Once at Start, if AdsManager reports Letang unavailable, flattens this object's Y scale to zero
 * and/or hides its UISprite, depending on the two flags.
 */
using UnityEngine;

public class LetangPointAnimationButtonPositioner : MonoBehaviour {
	public bool _disapear = false;
	public bool _shrink = false;
	
	void Start () {
		if(!AdsManager.Instance.LetangAvailable)
		{
			if(_shrink)
			{
			gameObject.transform.localScale = new Vector3( gameObject.transform.localScale.x, 0, gameObject.transform.localScale.z);
			}
			if(_disapear)
			{
			gameObject.GetComponent<UISprite>().enabled = false;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
