/*
 * Keeps one world axis of this object's position equal to the target's and leaves the other two
 * unchanged. It runs in Awake and then every frame. Example: with axis y, a target at (0,5,0) and
 * self at (2,1,3), the result is (2,5,3).
 */
using UnityEngine;

public class OneAxisAnchor : MonoBehaviour {

	public Transform _target;
	public AnchorAxis _axis;
	
	// Use this for initialization
	void Start () {
		
	}
	

	void Awake()
	{
		UpdatePos( );
	}
	
	void UpdatePos( )
	{
		Vector3 newPos = Vector3.zero;
		switch ( _axis ) {
			case AnchorAxis.x:
				newPos = new Vector3( 	_target.position.x, 
										transform.position.y,
										transform.position.z );
				break;
			case AnchorAxis.y:
				newPos = new Vector3( 	transform.position.x, 
										_target.position.y, 
										transform.position.z );
				break;
			case AnchorAxis.z:
				newPos = new Vector3( 	transform.position.x, 
										transform.position.y, 
										_target.position.z );
				break;
			}
		transform.position = newPos;
	}
	
	// Update is called once per frame
	void Update () {
		UpdatePos( );
	}
	
	public enum AnchorAxis : int{
		x,
		y,
		z
	}
}
