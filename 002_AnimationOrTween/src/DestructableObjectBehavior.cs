/*
 * Tracks hit points for a destroyable game object and shows a life bar while it is damaged. When
 * hit points reach zero, it disables the collider, spawns a death effect and a random sound, and
 * fires death callbacks. Damage comes in through NotifyDamage, or through Destruct, which deals
 * all remaining hit points at once. Reset restores full health and collision so the object can be
 * reused. CleanUp only removes the life bar.
 */
using System;
using UnityEngine;

public class DestructableObjectBehavior : MonoBehaviour 
{
	public int _points = 100;
	public float _hitPointsMax;
	public string _projectileHitEffectTag = string.Empty;
	public string _deathEffectTag = string.Empty;
	public string[] _deathSound;
	public bool _killable = true;
	public bool _harmful = true;
	public bool _hittableByBullets = true;
	/// <summary>
	/// Cleared on death so that later damage no longer triggers effects or callbacks; only Reset
	/// sets it back to true.
	/// </summary>
	private bool _hittable = true;
	private float _hitPoints;
	
	private Vector3 _impactNormal;
	private LifeBar _lifeBar = null;

	Action EventNotifyDeath;
	Action<float> EventNotifyDamage;
	
	public int Points { get{ return _points; } }
	
	public float HitPointsMax 
	{ 
		get
		{
			return _hitPointsMax; 
		}
		set
		{
			_hitPointsMax = value;
			// Setting the maximum also refills current hit points to that value.
			_hitPoints = _hitPointsMax;
		}
	}
	
	public float HitPoints { 
		get
		{
			return _hitPoints; 
		}
		set
		{
			_hitPoints = value;
		}
	}
	
	public string ProjectileHitEffectTag { get{ return _projectileHitEffectTag; } }
	public string DeathEffectTag { get{ return _deathEffectTag; } }
	public string[] DeathSound { get{ return _deathSound; } }
	public bool Hittable { get{ return _hittable; } }
	
	public bool Harmful 
	{ 
		get
		{
			return _harmful;
		}
		
		set
		{
			_harmful = value;
		}
	}
	
	public bool Killable 
	{ 
		get
		{
			return _killable;
		}
		
		set
		{
			_killable = value;
		}
	}
	
	public bool HittableByBullets 
	{ 
		get
		{
			return _hittableByBullets;
		}
		
		set
		{
			_hittableByBullets = value;
		}
	}
	
	public Vector3 ImpactNormal { get{ return _impactNormal; } }

	// Use this for initialization
	void Start () 
	{
		
	}

	void Awake()
	{
		// Preallocates pooled death effects for the tag so NotifyDamage can acquire one on death;
		// skipped when no spawner exists yet.
		if(EffectSpawner.Instance)
			EffectSpawner.Instance.AllocateEffects(_deathEffectTag);
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		
		// The bar shows only while damaged but alive, and never when the maximum is zero, which
		// also avoids dividing by zero. Example: 30 of 100 refreshes the bar at 0.3.
		if(_hitPointsMax != 0 && _hitPoints < _hitPointsMax && _hitPoints > 0)
		{
		
			if(_lifeBar == null)
			{
				_lifeBar = LifeBarManager.Instance.CreateLifeBar(gameObject);
			}
			if(_lifeBar != null)
			{
				_lifeBar.Refresh(gameObject, _hitPoints / _hitPointsMax);
			}
		}
	}
	
	public void CleanUp()
	{
		if(_lifeBar != null)
		{
			_lifeBar.Destroy();
		}
		
		_lifeBar = null;
	}
	
	public void Reset()
	{
		if(_lifeBar != null)
		{
			_lifeBar.Destroy();
		}
		
		_lifeBar = null;
		collider.enabled = true;
		_hitPoints = _hitPointsMax;
		_hittable = true;
	}
	
	public void Destruct(Vector3 normal)
	{
		if(_hittable)
		{	
			_impactNormal = normal;
			// Deals exactly the remaining hit points, so a killable object dies at once.
			NotifyDamage(_hitPoints);
		}
	}

	public void NotifyDamage(float damage)
	{						
		// Unkillable objects ignore all damage, so no damage callback fires either.
		if(!_killable)
			return ;
		
		_hitPoints -= damage;
				
		// Only the hit that crosses zero while the object is still hittable runs the death path;
		// later hits just lower hit points further.
		if(_hittable && _hitPoints <= 0)
		{
			_hittable = false;
			
			if(_lifeBar != null)
			{
				_lifeBar.Destroy();
			}
			
			_lifeBar = null;
			
			collider.enabled = false;
			
			Effect deathEffect = EffectSpawner.Instance.AcquireEffect(_deathEffectTag);
			
			if(deathEffect != null)
			{
				// Placed under this object's parent at its current position, not under the object
				// itself.
				deathEffect.transform.parent = transform.parent;
				deathEffect.transform.position = transform.position;
			}
						
			if(_deathSound != null && _deathSound.Length > 0)
			{
				// The integer Range excludes its upper bound, so any index from 0 to Length-1 can
				// be picked.
				int soundIndex = UnityEngine.Random.Range(0, _deathSound.Length);
				SoundController.Instance.PlaySFX(_deathSound[soundIndex]);
			}
			
			if(EventNotifyDeath != null)
			{
				EventNotifyDeath();
			}
		}
		else if(_hittable && EventNotifyDamage != null)
		{
			EventNotifyDamage(damage);
		}
	}

	public void AddEventNotifyDeath(Action eventNotifyDeath)
	{
		// Skips a handler already in the invocation list, so registering it again does not make it
		// fire twice.
		if(EventNotifyDeath == null || 
			!Array.Exists(EventNotifyDeath.GetInvocationList(), element => element == eventNotifyDeath))
			EventNotifyDeath += eventNotifyDeath;

	}
	
	public void AddEventNotifyDamage(Action<float> eventNotifyDamage)
	{
		if(EventNotifyDamage == null || 
			!Array.Exists(EventNotifyDamage.GetInvocationList(), element => element == eventNotifyDamage))
			EventNotifyDamage += eventNotifyDamage;

	}



	public void RemoveEventNotifyDamage(Action<float> eventNotifyDamage)
	{
		EventNotifyDamage -= eventNotifyDamage;
	}
}
