using UnityEngine;

/// <summary>
/// Store item with no fields of its own beyond the StoreItem base.
/// </summary>
public class StoreItemSOPack : StoreItem {
	public StoreItemSOPack(){}
	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
