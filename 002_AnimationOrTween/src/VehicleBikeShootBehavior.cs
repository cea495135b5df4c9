/*
 * Fires paired projectiles from the vehicle's Visual/LeftGun and Visual/RightGun children at
 * random intervals while the VehicleController has shooting enabled and is not paused.
 * AllocateEffects pre-pools each configured projectile and its hit effect. ThrowStar takes a
 * pooled projectile of the first configured type, places it and shoots it with the current power
 * and range.
 */
using UnityEngine;

public class VehicleBikeShootBehavior : VehicleShootBehavior {
	
	protected Transform				_leftGun;
	protected Transform				_rightGun;
	
	float							throwPitch = 1f;
	
	
		
	void Awake()
	{
		_vehicle = gameObject.GetComponent<VehicleController>();
		_vehicle.AddEventNotifyEnable(ToggleEnable);
		_vehicle.AddEventAllocateEffects(AllocateEffects);
		_leftGun= transform.FindChild("Visual/LeftGun").transform;
		_rightGun = transform.FindChild("Visual/RightGun").transform;

	}
	
	
	void Start () {
		
		Setup();
	}
	
	void Update () {
		if(_shooting && (!_vehicle.Pause))
		{
			ShootAutomatic();
		}
	}
	
	public void AllocateEffects()
	{
		foreach(ObjectPoolModel o in _projectilesConfig)
		{
			ProjectileSpawner.Instance.AllocateProjectile(o);
			
			ProjectileController pc = o.Prefab.GetComponent<ProjectileController>();
			EffectSpawner.Instance.AllocateShootEffects(pc.ProjectileHitEffectTag);
			
		}
	}
	
	public void ShootAutomatic()
	{
		// The countdown adds seconds. Once it reaches the cadence, both guns fire, the countdown
		// resets to 0 and a new cadence is drawn between the current min and max rates. For
		// example, a cadence of 0.3 fires about every 18 frames at 60 fps.
		_shootCountDown += 1 * Time.deltaTime;
		
		if(_shootCountDown >= _shootCandence)
		{
			_projectileCounter++;
			ThrowStar(_rightGun.position,_rightGun.localRotation);
			ThrowStar(_leftGun.position,_leftGun.localRotation);
			_shootCountDown=0;
			
			_shootCandence = Random.Range(_currentMinFireRate,_currentMaxFireRate);
		}
	}
	
	public void ThrowStar(Vector3 position, Quaternion rotation)
	{
		// Swaps the y and z Euler angles, so a gun at (10, 20, 30) sends its projectile at (10,
		// 30, 20).
		Quaternion starRotation	=	Quaternion.Euler(rotation.eulerAngles.x, rotation.eulerAngles.z, rotation.eulerAngles.y);
		
		
		bool ok = true;
		ProjectileController projectile	=	ProjectileSpawner.Instance.AcquireProjectile(_projectilesConfig[0].Prefab);
			
		if(_shootSound != null) {
			// This shot uses the current pitch and a new one is picked for the next shot, so the
			// first shot plays at 1 and later ones between 1.8 and 2.1.
			SoundController.Instance.PlaySFX(_shootSound.name, throwPitch);
			
			if(!ok)
			{
				throwPitch = 1.3f;
				ok = true;
			}
			else
			{
				throwPitch = Random.Range(1.8f, 2.1f);
			}
			
		} else {
			Debug.LogWarning("Weapon "+gameObject.name+" is missing shot sound");
		}

		if(projectile != null)
		{
			projectile.transform.position	=	position; 	
			projectile.transform.localRotation	=	starRotation;
		}
		
		ProjectileBulletBehavior bullet = projectile != null ? projectile.gameObject.GetComponent<ProjectileBulletBehavior>() : null;
		if(bullet != null)
		{
			bullet.Shoot(CurrentFirePower*_currentDamageMultiplier, CurrentFireRange);
		}
		
	}
	
	public void ToggleEnable(bool enable)
	{
		_shooting = enable;
	}
	
}
