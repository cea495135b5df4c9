/*
 * Draws one segment of a level bar. An empty sprite and a full sprite are both anchored to the
 * right side of a given sprite, and FillBar enables the full one.
 */
using UnityEngine;

public class VehicleBarNodeController : MonoBehaviour {

	public UITiledSprite _emptyBar;
	public UITiledSprite _fullBar;
	
	public UITiledSprite EmptyBar {get {return _emptyBar;}}
	
	public void FillBar()
	{
		_fullBar.enabled = true;
	}
	
	/// <summary>
	/// Adds a UIAnchor to the right side of the target with a 0.1 relative offset, and pivots the
	/// sprite on its left edge.
	/// </summary>
	void SetAnchor(UITiledSprite nodeToSet, UITiledSprite target)
	{
		UIAnchor nodeAnchor;
		nodeAnchor = nodeToSet.gameObject.AddComponent<UIAnchor>();
		
		nodeAnchor.widgetContainer = target;
		nodeAnchor.side = UIAnchor.Side.Right;
		nodeAnchor.relativeOffset = new Vector2(0.1f,0f);
		
		nodeToSet.pivot = UIWidget.Pivot.Left;
	}
	
	public void AttachToNode(UITiledSprite node)
	{
		SetAnchor(_emptyBar, node);
		SetAnchor(_fullBar, node);		
	}
	
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
