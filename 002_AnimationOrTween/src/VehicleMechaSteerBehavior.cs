/*
 * Turns the mecha's RootTransform node against its sideways motion: each LateUpdate it converts
 * the x distance moved since the last frame into a clamped value and eases the node's local
 * rotation toward it.
 */
using UnityEngine;

public class VehicleMechaSteerBehavior : MonoBehaviour
{
	public float _counterSteeringIntensity = 1.4f;
	public float _counterSteeringMaxAngle = .6f;

	GameObject _root;
	
	Vector3 _currentPosition = Vector3.zero;
	
	Quaternion _targetRotation = Quaternion.identity;
	Quaternion _currentRotation = Quaternion.identity;
	
	bool _initialized;
	
	VehicleController _vehicle;
	
	void Awake()
	{
		_vehicle = base.gameObject.GetComponent<VehicleController>();
	}
	
	void Start()
	{
		_root = Utils.GetNode("RootTransform", base.gameObject);
	}
	
	void LateUpdate()
	{
		if (_vehicle.Pause)
		{
			return;
		}

		// The first unpaused frame only records the position and the base rotation taken from
		// VehicleBasePosition.
		if (!_initialized)
		{
			_initialized = true;
			
			_currentPosition = transform.position;
			_currentRotation = _vehicle.VehicleBasePosition.localRotation;
			
			return;
		}
		
		Vector3 deltaPosition = transform.position - _currentPosition;
		_currentPosition = transform.position;

		ApplyCounterSteering(deltaPosition);
		
		_currentRotation = Quaternion.Lerp(_currentRotation, _targetRotation, Time.deltaTime * 6);
		_root.transform.localRotation = _currentRotation;
	}

	void ApplyCounterSteering(Vector3 deltaPosition)
	{
		// Negated, so motion to one side turns the other way; a step of -0.5 gives 0.7, which is
		// clamped to 0.6.
		float angleToApply = -deltaPosition.x;
		angleToApply *= _counterSteeringIntensity;
		if (angleToApply > _counterSteeringMaxAngle)
		{
			angleToApply = _counterSteeringMaxAngle;
		}
		else if (angleToApply < -_counterSteeringMaxAngle)
		{
			angleToApply = -_counterSteeringMaxAngle;
		}
		
		// The clamped value goes straight into the quaternion's y component rather than through
		// Euler angles, so the limits are in component units; Quaternion.Lerp normalizes the
		// blended result.
		_targetRotation = new Quaternion(_currentRotation.x, angleToApply, _currentRotation.z, _currentRotation.w);
	}

}
