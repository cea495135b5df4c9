/*
 * Fires bullet projectiles from a random point between two gun transforms, at a randomized
 * cadence, while its VehicleController has the effects enabled. In Awake it registers ToggleEnable
 * and AllocateEffects with the controller, and in Start the base Setup supplies power, range and
 * fire rate based on upgrades.
 */
using UnityEngine;

public class VehicleLambrettaShootBehavior : VehicleShootBehavior
{
	protected Transform _leftGun;
	protected Transform _rightGun;
	
	void Awake()
	{
		_vehicle = base.gameObject.GetComponent<VehicleController>();
		_vehicle.AddEventNotifyEnable(ToggleEnable);
		_vehicle.AddEventAllocateEffects(AllocateEffects);
		
		// Both muzzle points are found under Visual, and each shot's origin is interpolated
		// between them.
		_leftGun = transform.FindChild("Visual/LeftGun").transform;
		_rightGun = transform.FindChild("Visual/RightGun").transform;
	}
	
	void Start()
	{
		Setup();
	}
	
	void Update()
	{
		if (_shooting && !_vehicle.Pause)
		{
			ShootAutomatic();
		}
	}

	public void AllocateEffects()
	{
		// Pools every configured projectile and its hit effect, while ShootAutomatic fires only
		// the first entry.
		foreach (ObjectPoolModel projectile in _projectilesConfig)
		{
			ProjectileSpawner.Instance.AllocateProjectile(projectile);
			
			ProjectileController controller = projectile.Prefab.GetComponent<ProjectileController>();
			EffectSpawner.Instance.AllocateShootEffects(controller.ProjectileHitEffectTag);
		}
	}

	public void ShootAutomatic()
	{
		// Seconds accumulate up to the current cadence; after a shot, a new cadence is drawn
		// between the upgraded min and max fire rates.
		_shootCountDown += 1 * Time.deltaTime;
		if (_shootCountDown >= _shootCandence)
		{
			_projectileCounter++;
				
			float lateralPosition = UnityEngine.Random.Range(0f, 1f);
			Vector3 gunPosition = Vector3.Lerp(_rightGun.position, _leftGun.position, lateralPosition);
			
			//Pegue o projectile no projectilespawn 
			ProjectileController projectile = ProjectileSpawner.Instance.AcquireProjectile(_projectilesConfig[0].Prefab);
			
			if (_shootSound != null)
			{
				SoundController.Instance.PlaySFX(_shootSound.name);
			}
			
			if (projectile != null)
			{
				projectile.transform.position = gunPosition;
				projectile.transform.rotation = transform.parent.rotation;
				ProjectileBulletBehavior projectileBullet = projectile.gameObject.GetComponent<ProjectileBulletBehavior>();
				if (projectileBullet != null)
				{
					// Damage is fire power times the multiplier; for example, 10 and 2 give 20.
					projectileBullet.Shoot(this.CurrentFirePower * this._currentDamageMultiplier, CurrentFireRange);
				}
				
				// Reset only when a projectile was acquired, so an empty pool leads to another
				// attempt on the next frame.
				_shootCountDown = 0f;
				_shootCandence = UnityEngine.Random.Range(_currentMinFireRate, _currentMaxFireRate);
			}
		}
	}

	public void ToggleEnable(bool enable)
	{
		_shooting = enable;
	}


	//end class
}
