/*
 * Fills one card for a product in a special offer. It replaces the icon under _iconPos with a
 * fresh copy of the product's icon prefab and writes the localized description and discount text.
 */
using UnityEngine;

public class SpecialOfferCardController : MonoBehaviour {
	
	public GameObject _iconPos;
	public UILabel _description;
	public UILabel _offDiscount;
	
	private SpecialOfferProduct _product;
	
	public UISprite _backGround;
	public UISprite BackGround{
		get { return _backGround; }
	}
	
	public void SetupCard(SpecialOfferProduct product){
		_product = product;
		
		if(_iconPos.transform.childCount > 0){
			foreach(Transform child in _iconPos.transform){
				// Destroy is deferred to the end of the frame, so the old icons are still children
				// while the new one is added.
				Destroy(child.gameObject);
			}
		}
		
		GameObject theNewIcon = (GameObject)Instantiate(product.Icon);		
		theNewIcon.transform.parent = _iconPos.transform;		
		theNewIcon.transform.localPosition = new Vector3(0,0,-1);
		// Copies the prefab's scale, because reparenting keeps world scale and can change the
		// local scale.
		theNewIcon.transform.localScale = product.Icon.transform.localScale;
		
		_description.text = LocaleManager.GetString(product.Description);
		
		// A 0 percent discount is shown as free; 30 gives "30% " followed by the localized
		// discount word.
		if(product.PercentageOff == 0){
			_offDiscount.text = LocaleManager.GetString("SpecialOfferFree");
		}else{
			_offDiscount.text = _product.PercentageOff.ToString() + "% " + LocaleManager.GetString("SpecialOfferDiscount");
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
