/*
 * Fires homing missiles for the mecha vehicle while an aim marker sweeps back and forth across the
 * spawn lane. Update moves the marker between the scene's min and max spawn positions, pulled
 * toward a random spot by _chaoticity. ShootAutomatic launches a missile from a random point
 * between two guns and places a pooled target effect at the marker, which the missile is set up to
 * fly at. The projectile config is chosen by the Empower upgrade level read in AllocateEffects, so
 * that call must come before firing for the level to apply.
 */
using UnityEngine;

[RequireComponent (typeof (VehicleController))]
public class VehicleMechaShootBehavior : MonoBehaviour
{
	public ObjectPoolModel[] _projectileConfig;
	
	/// <summary>
	/// Each cadence is drawn between these two values, in seconds.
	/// </summary>
	public float _shootCadenceMin;
	public float _shootCadenceMax = 1;
	
	public float _aimSpeed = .05f;
	
	public float _mechaShootPower = 70;
	
	public string _targetEffectTag;
	
	/// <summary>
	/// At 0 the aim stays on the sweep; at 1 it jumps to a fresh random spot every frame.
	/// </summary>
	public float _chaoticity = 0;
	
	public AudioSource _shootSound;

	float _shootCountDown = 0;
	float _shootCadence = 1;
	int _projectileCounter = 0;

	bool _shooting = false;
	
	float _aimHorizontalPosition = .5f;
	
	Transform _aim;
	
	float _minPosition;
	float _maxPosition;
	
	float _direction = 1;
	
	Transform _leftGun;
	Transform _rightGun;
	
	int _empowerUpgradeLevel;

	VehicleController _vehicle;
	
	void Awake()
	{
		_vehicle = base.gameObject.GetComponent<VehicleController>();
		_vehicle.AddEventNotifyEnable(ToggleEnable);
		_vehicle.AddEventAllocateEffects(AllocateEffects);
		
		_shootCadence = UnityEngine.Random.Range(_shootCadenceMin, _shootCadenceMax);
		
		_aim = base.transform.Find("WeaponMech01/MechaAim");
		_aimHorizontalPosition = .5f;
		
		_leftGun = transform.FindChild("WeaponMech01/LeftGun").transform;
		_rightGun = transform.FindChild("WeaponMech01/RightGun").transform;
	}
	
	void Start()
	{
		// The sweep range spans the scene's spawn positions and is read in Start, after Awake has
		// run.
		_minPosition = SceneBlockManager.Instance.GetMinSpawnPosition();
		_maxPosition = SceneBlockManager.Instance.GetMaxSpawnPosition();
	}
	
	void Update()
	{
		if (_shooting && !_vehicle.Pause)
		{
			ShootAutomatic();
			
			// The step is per frame, not per second: with the default 0.05, starting from 0.5, the
			// value reaches 1.0 after ten frames and overshoots to 1.05; the next frame clamps it
			// to 1 and reverses direction.
			if (_aimHorizontalPosition < 0)
			{
				_direction = 1;
				_aimHorizontalPosition = 0;
			}
			else if (_aimHorizontalPosition > 1)
			{
				_direction = -1;
				_aimHorizontalPosition = 1;
			}
			else
			{
				_aimHorizontalPosition += _aimSpeed * _direction;
			}

			float sweepPosition = Mathf.Lerp(_minPosition, _maxPosition, _aimHorizontalPosition);
			float randomPosition = UnityEngine.Random.Range(_minPosition, _maxPosition);
			// Example: a sweep of 2, a random value of -2 and a chaoticity of 0.25 give an x of 1,
			// while y and z keep their current values.
			Vector3 finalPosition = new Vector3(Mathf.Lerp(sweepPosition, randomPosition, _chaoticity), _aim.transform.position.y, _aim.transform.position.z);
			_aim.transform.position = finalPosition;
		}
	}

	public void AllocateEffects()
	{
		// The level indexes _projectileConfig, so the array needs one entry per Empower level.
		_empowerUpgradeLevel = PlayerSaveUtil.Instance.Wallet.GetVehicleUpgradeLvl(VehicleWalletInfo.VehicleType.Mecha, VehicleWalletInfo.VehicleUpgradeType.Empower);
		ProjectileSpawner.Instance.AllocateProjectile(_projectileConfig[_empowerUpgradeLevel]);
			
		ProjectileController controller = _projectileConfig[_empowerUpgradeLevel].Prefab.GetComponent<ProjectileController>();
		EffectSpawner.Instance.AllocateShootEffects(controller.ProjectileHitEffectTag);
		EffectSpawner.Instance.AllocateEffects(_targetEffectTag, _projectileConfig[_empowerUpgradeLevel].NumToAllocate);
	}
	
	public void ShootAutomatic()
	{		
		_shootCountDown += 1 * Time.deltaTime;
	
		if (_shootCountDown >= _shootCadence)
		{
			_projectileCounter++;

			float lateralPosition = UnityEngine.Random.Range(0f, 1f);
			Vector3 gunPosition = Vector3.Lerp(_rightGun.position, _leftGun.position, lateralPosition);

			//Pegue o projectile no projectilespawn 
			ProjectileController projectile = ProjectileSpawner.Instance.AcquireProjectile(_projectileConfig[_empowerUpgradeLevel].Prefab);
			
			if (_shootSound != null)
			{
				SoundController.Instance.PlaySFX(_shootSound.name);
			}
			else
			{
				Debug.LogWarning("Weapon " + gameObject.name + " is missing shot sound");
			}

			if (projectile != null)
			{
				ProjectileMissileBehavior projectileMissile = projectile.GetComponent<ProjectileMissileBehavior>();
				
				SceneBlockManager.Instance.AddGameObject(projectile.gameObject);
				projectile.transform.position = gunPosition;
				
				Effect target = EffectSpawner.Instance.AcquireEffect(_targetEffectTag);
				// The target effect lasts as long as the missile's flight and becomes the
				// missile's target at the aim marker.
				if (target != null)
				{
					target.SetEffectLenght(projectileMissile.MissileTime);
					projectileMissile.SetupMissile(target.gameObject, _mechaShootPower);
					
					SceneBlockManager.Instance.AddGameObject(target.gameObject);
					target.transform.position = _aim.position;
				}
			}

			// The countdown resets and a new cadence is drawn even when no projectile was
			// available.
			_shootCountDown = 0f;
			_shootCadence = UnityEngine.Random.Range(_shootCadenceMin, _shootCadenceMax);
		}
	}
	
	public void ToggleEnable(bool enable)
	{
		_shooting = enable;
	}
	
	//end class
}
