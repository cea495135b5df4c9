/*
 * Drives one hero slot in a selection UI. It forwards trigger entries and clicks to callbacks set
 * by its owner, plays a child TweenScale forward or back to show selection, and switches between a
 * selected icon and a promotion icon. A trigger hands over the controller itself, while a click
 * hands over only its local position.
 */
using UnityEngine;

public class HeroContainerController : MonoBehaviour {
	//////////////////////////////////////////////////////////////////////////////
	// VARIABLES
	public UISprite _heroSelectedIcon;
	public UISprite _heroPromotionIcon;

	private HeroPanelInfo _heroPanelInfo;
	/// <summary>
	/// Invoked with this controller whenever a collider enters the trigger, and skipped while null.
	/// </summary>
	private System.Action<HeroContainerController> _heroSelected;
	public System.Action<Vector3> _heroClicked = null;
	
	private TweenScale _scale;
	//////////////////////////////////////////////////////////////////////////////
	// PROPERTIES

	public HeroPanelInfo HeroPanelInfo{
		get { return _heroPanelInfo; }
		set { _heroPanelInfo = value; }
	}
	
	public System.Action<HeroContainerController> HeroSelected{
		get { return _heroSelected; }
		set { _heroSelected = value; }
	}
	
	public System.Action<Vector3> HeroClicked{
		get { return _heroClicked; }
		set { _heroClicked = value; }
	}
	//////////////////////////////////////////////////////////////////////////////
	// METHODS

	// Use this for initialization
	void Start () {


	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider other){
		if(_heroSelected != null){
			_heroSelected.Invoke(this);
		}
	}
	
	public void Clicked(){
		if(_heroClicked != null){
			// The local position is relative to the parent transform, not world space.
			HeroClicked(this.gameObject.transform.localPosition);
		}
	}
	
	public void SelectHero(){
		// The tween is looked up on first use and cached. Play(true) runs it forward and
		// Play(false) runs it in reverse.
		if(_scale == null)
			_scale = this.GetComponentInChildren<TweenScale>();
		
		_scale.Play(true);
		
	}
	
	public void UnselectHero(){
		if(_scale == null)
			_scale = this.GetComponentInChildren<TweenScale>();
		
		_scale.Play(false);
		
	}

	/// <summary>
	/// Turning on either icon hides the other one. TurnOffSelected leaves the promotion icon as it
	/// is.
	/// </summary>
	public void TurnOnSelected() {
		_heroPromotionIcon.enabled = false;
		_heroSelectedIcon.enabled = true;
	}

	public void TurnOffSelected() {
		_heroSelectedIcon.enabled = false;
	}

	public void SetOnPromotion() {
		_heroPromotionIcon.enabled = true;
		_heroSelectedIcon.enabled = false;
	}
}
