/*
 * Tilts the bike into its sideways movement each LateUpdate. The x distance moved since the
 * previous frame sets a clamped tilt, and the rotation eases toward it. The first unpaused frame
 * only records the position, so no jump is read from a stale starting point.
 */
using UnityEngine;

public class VehicleBikeSteerBehavior : MonoBehaviour {
	
	private bool				_initialized;
	
	private VehicleController	_vehicle;
	private Vector3 			_currentPosition 	= Vector3.zero;
	private Quaternion			_targetRotation 	= Quaternion.identity;

	public float				_counterSteeringIntensity 	= 1.4f;
	public float				_counterSteeringMaxAngle 	= 0.6f;
	
	void Awake () 
	{
		_vehicle = gameObject.GetComponent<VehicleController>();
	}
		
	// Use this for initialization
	void Start () {
		
	}
	

	void LateUpdate () 
	{	
		// Pauses steering mechanism when vehicle is not controllable.
		if(_vehicle.Pause)
			return;	
		
		if(!_initialized)
		{
			_initialized 	= true;
			_currentPosition = transform.position;
			return;		
		}
		
		Vector3 deltaPosition = transform.position - _currentPosition;
		
		_currentPosition 	= transform.position;
		
		ApplyCounterSteering(deltaPosition);
		// At 60 fps the factor is 0.1, so each frame closes a tenth of the gap to the target.
		transform.rotation = Quaternion.Lerp(transform.rotation, _targetRotation,Time.deltaTime * 6);		
	}

	private void ApplyCounterSteering(Vector3 deltaPosition)
	{
		float xAngle = deltaPosition.x;
		// For a move of 0.5 on x, 0.5 × 1.4 = 0.7, which is then clamped to 0.6.
		xAngle = xAngle * _counterSteeringIntensity;
		
		if(xAngle > _counterSteeringMaxAngle)
			xAngle = _counterSteeringMaxAngle;
		
		else if(xAngle < -_counterSteeringMaxAngle)
			xAngle = -_counterSteeringMaxAngle;
		
		// The clamped value is written straight into the quaternion's z component rather than used
		// as an angle; x, y and w are kept from the current rotation.
		_targetRotation = new Quaternion(transform.rotation.x,
	                               		transform.rotation.y,
	                               		-xAngle,
	                               		transform.rotation.w);		
	}
}
