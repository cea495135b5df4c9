using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's hero: the character model, the vehicle it rides and its upgrades. The hero prefab
/// holds one vehicle per hero type (each with its Character); the selected hero's is kept and the
/// others are switched off. While playing, a held touch steers the vehicle to the touch's place
/// across the road; a harmful zombie or prop hitting the vehicle kills the hero unless it is
/// invulnerable or transformed. The prefab also holds the transformation vehicles (Mecha,
/// LawnMower), switched off until a transformation pickup switches to one; while transformed,
/// hits smash what they hit and drain the transformation's time.
/// </summary>
public class HeroController : MonoBehaviour
{
	float _transformationTime = 10f;
	float _transformationTimePerLevel = 2f;

	Character _character;
	VehicleController _vehicle;
	VehicleController _currentVehicle;
	HeroWalletInfo _heroUpgrades;
	HeroTransformation _transformation;
	bool _dead;
	bool _pause;
	bool _playing;
	bool _transformed;
	bool _shieldUsed;
	float _invulnerableTime;
	VehicleController[] _vehicles;
	List<VehicleController> _readyVehicles = new List<VehicleController>();

	public Character Character { get { return _character; } }
	public VehicleController Vehicle { get { return _vehicle; } }
	public VehicleController CurrentVehicle { get { return _currentVehicle; } }
	public bool Dead { get { return _dead; } }
	public bool Pause { get { return _pause; } }
	public bool Playing { get { return _playing; } }

	/// <summary>
	/// The saved upgrades of the selected hero, read on first use.
	/// </summary>
	public HeroWalletInfo HeroUpgrades
	{
		get
		{
			if (_heroUpgrades == null)
			{
				_heroUpgrades = PlayerSaveUtil.Instance.Wallet.GetHeroOfType((HeroWalletInfo.HeroType)PlayerSaveUtil.Instance.SelectedHero);
			}
			return _heroUpgrades;
		}
	}

	/// <summary>
	/// Runs before the vehicles' Start, which overwrites their hero type with the selected one.
	/// The first vehicle rides when none matches. The hero is every vehicle's base position, the
	/// rest pose the transformations' steering tilts from.
	/// </summary>
	void Awake()
	{
		HeroWalletInfo.HeroType selected = (HeroWalletInfo.HeroType)PlayerSaveUtil.Instance.SelectedHero;
		VehicleController[] vehicles = GetComponentsInChildren<VehicleController>(true);
		_vehicles = vehicles;
		_vehicle = vehicles[0];
		foreach (VehicleController vehicle in vehicles)
		{
			if (vehicle.HeroType == selected)
			{
				_vehicle = vehicle;
			}
		}
		foreach (VehicleController vehicle in vehicles)
		{
			vehicle.gameObject.SetActive(vehicle == _vehicle);
		}
		_character = _vehicle.GetComponentInChildren<Character>();
		_currentVehicle = _vehicle;
		_readyVehicles.Add(_vehicle);

		foreach (VehicleController vehicle in vehicles)
		{
			vehicle.VehicleBasePosition = transform;
			VehicleCollisionBehavior collision = vehicle.GetComponent<VehicleCollisionBehavior>();
			collision.AddEventNotifyCollision(OnVehicleCollision);
			collision.AddEventNotifyTrigger(OnVehicleTrigger);
		}

		_transformation = GetComponent<HeroTransformation>();
		if (_transformation != null)
		{
			_transformation.AddEventTransformationOver(EndTransformation);
		}
	}

	void Update()
	{
		if (_pause || _invulnerableTime <= 0f)
		{
			return;
		}

		_invulnerableTime -= Time.deltaTime;
		if (_invulnerableTime <= 0f)
		{
			_currentVehicle.Invulnerable(false);
			_currentVehicle.Blink(false, _character);
		}
	}

	/// <summary>
	/// Makes the vehicle the one ridden; with allocateEffects its weapons fill their pools.
	/// </summary>
	public void SetupHeroVehicle(VehicleController vehicle, bool allocateEffects)
	{
		_currentVehicle = vehicle;
		if (allocateEffects)
		{
			_currentVehicle.AllocateEffects();
		}
	}

	/// <summary>
	/// Starts the run: the vehicle's weapons and sounds come on and the road starts moving.
	/// </summary>
	public void StartPlaying()
	{
		_dead = false;
		_playing = true;
		_currentVehicle.ToggleEffects(true);
		SceneBlockManager.Instance.SetHalt(false);
	}

	public void SetPause(bool pause)
	{
		_pause = pause;
		_currentVehicle.Pause = pause;
	}

	public void SetInvulnerable(float time)
	{
		_invulnerableTime = time;
		_currentVehicle.Invulnerable(true);
		_currentVehicle.Blink(true, _character);
	}

	/// <summary>
	/// Multiplies the damage of the vehicle's gun (double damage boost).
	/// </summary>
	public void SetDamageMultiplier(int multiplier)
	{
		VehicleShootBehavior shoot = _currentVehicle.GetComponent<VehicleShootBehavior>();
		if (shoot != null)
		{
			shoot.CurrentDamageMultiplier = multiplier;
		}
	}

	/// <summary>
	/// Switches to the transformation's vehicle for the time its TransformationTime level gives.
	/// </summary>
	public void BeginTransformation(ContentEnums.HeroTransformationType type)
	{
		LevelManager.Instance.StartTransformation(type);
		_transformed = true;

		if (_transformation != null)
		{
			VehicleWalletInfo.VehicleType vehicleType = VehicleWalletInfo.VehicleType.Basic;
			if (type == ContentEnums.HeroTransformationType.HeroTransformationMecha)
			{
				vehicleType = VehicleWalletInfo.VehicleType.Mecha;
			}
			else if (type == ContentEnums.HeroTransformationType.HeroTransformationLawMower)
			{
				vehicleType = VehicleWalletInfo.VehicleType.LawnMower;
			}
			int level = PlayerSaveUtil.Instance.Wallet.GetVehicleUpgradeLvl(vehicleType, VehicleWalletInfo.VehicleUpgradeType.TransformationTime);
			_transformation.BeginTransformation(vehicleType, _transformationTime + level * _transformationTimePerLevel);
		}

		foreach (VehicleController vehicle in _vehicles)
		{
			if (vehicle.Type == type)
			{
				SwitchVehicle(vehicle);
				EventManager.Instance.PlayTransformationEvent(vehicle.name);
			}
		}
	}

	/// <summary>
	/// Back on the hero's own vehicle, briefly invulnerable as after a head start.
	/// </summary>
	void EndTransformation()
	{
		_transformed = false;
		LevelManager.Instance.FinishTransformation();
		SwitchVehicle(_vehicle);
		SetInvulnerable(0.5f);
	}

	/// <summary>
	/// The new vehicle takes the old one's place; its weapons fill their pools the first time, once
	/// it is active.
	/// </summary>
	void SwitchVehicle(VehicleController vehicle)
	{
		if (vehicle == _currentVehicle)
		{
			return;
		}

		_currentVehicle.ToggleEffects(false);
		_currentVehicle.gameObject.SetActive(false);
		vehicle.transform.position = _currentVehicle.transform.position;
		vehicle.gameObject.SetActive(true);
		vehicle.Pause = _pause;

		bool firstUse = !_readyVehicles.Contains(vehicle);
		if (firstUse)
		{
			_readyVehicles.Add(vehicle);
		}
		SetupHeroVehicle(vehicle, firstUse);
		if (_playing)
		{
			_currentVehicle.ToggleEffects(true);
		}
	}

	public void InputDown(Vector3 position)
	{
	}

	/// <summary>
	/// The touch's x across the screen picks the place across the road, between the spawn limits.
	/// </summary>
	public void InputHold(Vector3 position)
	{
		if (!_playing || _pause || _dead)
		{
			return;
		}

		SceneBlockManager road = SceneBlockManager.Instance;
		Vector3 target = _currentVehicle.transform.position;
		target.x = Mathf.Lerp(road.GetMinSpawnPosition(), road.GetMaxSpawnPosition(), position.x / Screen.width);
		_currentVehicle.MovePosition(target);
	}

	public void InputUp(Vector3 position)
	{
		if (_playing && !_pause && !_dead)
		{
			_currentVehicle.Break();
		}
	}

	void OnVehicleCollision(Collision collision)
	{
		Hit(collision.collider);
	}

	/// <summary>
	/// An invulnerable vehicle's collider is a trigger, so hits arrive here too.
	/// </summary>
	void OnVehicleTrigger(Collider other)
	{
		Hit(other);
	}

	/// <summary>
	/// A zombie kills with the death hit event, a prop with the death crash. A transformed vehicle
	/// smashes it instead, losing time; a Shield upgrade's armour takes the run's first such hit.
	/// </summary>
	void Hit(Collider other)
	{
		DestructableObjectBehavior destructable = other.GetComponent<DestructableObjectBehavior>();
		if (!_playing || _dead || destructable == null || !destructable.Harmful || !destructable.Hittable)
		{
			return;
		}

		bool zombie = other.GetComponent<ZombieController>() != null;
		if (_transformed)
		{
			destructable.Destruct(-Vector3.forward);
			_transformation.Hit(zombie ? _currentVehicle.TransformationZombieHitDamage : _currentVehicle.TransformationObjectHitDamage);
			return;
		}
		if (_invulnerableTime > 0f)
		{
			return;
		}
		if (!_shieldUsed && HeroUpgrades.GetUpgradeLevel(HeroUpgrade.AttributeType.Shield) > 0)
		{
			_shieldUsed = true;
			EventManager.Instance.PlayHeroHitEvent();
			return;
		}

		_dead = true;
		_playing = false;
		_currentVehicle.Break();
		_currentVehicle.ToggleEffects(false);

		if (zombie)
		{
			EventManager.Instance.PlayDeathHitEvent();
			if (_character.deathSound != string.Empty)
				SoundController.Instance.PlaySFX(_character.deathSound);
		}
		else
		{
			EventManager.Instance.PlayDeathCrashEvent();
			if (_character.deathCrashSound != string.Empty)
				SoundController.Instance.PlaySFX(_character.deathCrashSound);
		}
	}
}
