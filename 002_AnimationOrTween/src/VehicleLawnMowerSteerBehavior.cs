/*
 * Tilts the lawn mower into its sideways movement: each LateUpdate it measures how far the object
 * moved along x since the last frame, turns that into a clamped yaw angle and eases the world
 * rotation toward it at a rate of six times the frame time.
 */
using UnityEngine;

public class VehicleLawnMowerSteerBehavior : MonoBehaviour
{
	public float _counterSteeringIntensity = 14;
	public float _counterSteeringMaxAngle = 25;
	
	Vector3 _currentPosition = Vector3.zero;
	
	Quaternion _targetRotation = Quaternion.identity;
	Quaternion _originalRotation;
	
	bool _initialized;
	
	VehicleController _vehicle;
	
	void Awake()
	{
		_vehicle = base.gameObject.GetComponent<VehicleController>();
	}
	
	void Start()
	{
	}
	
	void LateUpdate()
	{
		if (_vehicle.Pause)
		{
			return;
		}
		
		// The first unpaused frame only records the starting position and base rotation, so
		// VehicleBasePosition must be set before then.
		if (!_initialized)
		{
			_initialized = true;
			
			_currentPosition = transform.position;
			
			_originalRotation = _vehicle.VehicleBasePosition.localRotation;
			
			return;
		}
		
		Vector3 deltaPosition = transform.position - _currentPosition;
		_currentPosition = transform.position;
		
		ApplyCounterSteering(deltaPosition);
		
		transform.rotation = Quaternion.Lerp(transform.rotation, _targetRotation, Time.deltaTime * 6);
	}
	
	void ApplyCounterSteering(Vector3 deltaPosition)
	{
		float angleToApply = deltaPosition.x;
		angleToApply *= _counterSteeringIntensity;
		// Example: an x step of 0.005 gives 0.005 × 14 × 180 = 12.6 degrees, while a step of 0.01
		// gives 25.2 and is clamped to 25.
		angleToApply *= 180;
		
		if (angleToApply > _counterSteeringMaxAngle)
		{
			angleToApply = _counterSteeringMaxAngle;
		}
		else if (angleToApply < -_counterSteeringMaxAngle)
		{
			angleToApply = -_counterSteeringMaxAngle;
		}
		
		_targetRotation = Quaternion.Euler(_originalRotation.eulerAngles.x, angleToApply, _originalRotation.eulerAngles.z);
	}

}
