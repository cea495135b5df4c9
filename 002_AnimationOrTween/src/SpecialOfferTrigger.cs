using UnityEngine;

/// <summary>
/// Suggestion that grants a special offer pack instead of showing a popup.
/// </summary>
public class SpecialOfferTrigger : Suggestion {
	
	public SpecialOfferPack _packOnTrigger ;
	public SpecialOfferPack PackOnTrigger {get {return _packOnTrigger;}}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
