/*
 * Runs a timed transformation on the hero. BeginTransformation notifies setup listeners and starts
 * a countdown. Update reduces it each unpaused frame and reports the remaining fraction. When the
 * countdown runs out, Update calls EndTransformation to notify listeners. Hit shortens the
 * countdown by the damage taken, reduced while the transformation uses an upgraded lawn mower.
 */
using UnityEngine;

[RequireComponent(typeof(HeroController))]
public class HeroTransformation : MonoBehaviour
{
	// public
	public float _transformationEmpoweredDamageReduction = 0.5f;

	// private
	private bool _transformed;
	private float _totalTransformationTime;
	private float _currentTransformationTime;
	private VehicleWalletInfo.VehicleType _type;

	// Cached
	private int _empowerLawnMowerUpgradeLevel;
	private HeroController _heroController;
	private System.Action EventTransformationOver;
	private System.Action<float> EventUpdateTransformation;
	private System.Action EventSetupTransformation;
	
	// Methods
	
	void Start()
	{
		_heroController = gameObject.GetComponent<HeroController>();
		
		// Read once at Start, so upgrades bought later are not seen by this component.
		_empowerLawnMowerUpgradeLevel = PlayerSaveUtil.Instance.Wallet.GetVehicleUpgradeLvl(VehicleWalletInfo.VehicleType.LawnMower, VehicleWalletInfo.VehicleUpgradeType.Empower);
	}

	void Update()
	{
		if (_transformed && !_heroController.Pause)
		{
			if (_currentTransformationTime > 0.0f)
			{
				if (EventUpdateTransformation != null)
				{
					// Reports the remaining fraction, e.g. 4 seconds left of 10 gives 0.4.
					EventUpdateTransformation(_currentTransformationTime / _totalTransformationTime);
				}
				
				_currentTransformationTime -= Time.deltaTime;
			}
			else
			{
				// Cleared before EndTransformation so the over event fires only once per
				// transformation.
				_transformed = false;
				
				EndTransformation();
			}
		}
		else
		{
			if (EventUpdateTransformation != null)
			{
				// Listeners get 0 both when untransformed and while paused.
				EventUpdateTransformation(0.0f);
			}
		}
	}

	public void Hit(float damage)
	{
		if (_type == VehicleWalletInfo.VehicleType.LawnMower && _empowerLawnMowerUpgradeLevel > 0)
		{
			// With the default 0.5, a hit of 4 removes only 2 seconds.
			damage *= _transformationEmpoweredDamageReduction;
		}
		
		if (damage > 0.0f)
		{
			EventManager.Instance.PlayTransformationHitEvent();
		}
		
		// Enough damage drops the time to zero or below, ending the transformation on the next
		// unpaused Update.
		_currentTransformationTime -= damage;
	}
	
	public void BeginTransformation(VehicleWalletInfo.VehicleType type, float transformationTime)
	{
		if (EventSetupTransformation != null)
		{
			EventSetupTransformation();
		}
		
		_type = type;
		
		_transformed = true;
		
		_totalTransformationTime = transformationTime;
		
		_currentTransformationTime = transformationTime;
	}

	public void EndTransformation()
	{
		if (EventTransformationOver != null)
		{
			EventTransformationOver();
		}
	}

	public void AddEventTransformationOver(System.Action eventTransformationOver)
	{
		EventTransformationOver += eventTransformationOver;
	}

	public void AddEventUpdateTransformation(System.Action<float> eventUpdateTransformation)
	{
		EventUpdateTransformation += eventUpdateTransformation;
	}
	
	public void AddEventSetupTransformation(System.Action eventSetupTransformation)
	{
		EventSetupTransformation += eventSetupTransformation;
	}
}
