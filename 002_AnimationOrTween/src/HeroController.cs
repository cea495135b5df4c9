using UnityEngine;

/// <summary>
/// The player's hero: the character model, the vehicle it rides and its upgrades. The hero prefab
/// holds one vehicle per hero type (each with its Character); the selected hero's is kept and the
/// others are switched off. While playing, a held touch steers the vehicle to the touch's place
/// across the road; a harmful zombie or prop hitting the vehicle kills the hero unless it is
/// invulnerable or transformed.
/// </summary>
public class HeroController : MonoBehaviour
{
	public float _transformationTime = 10f;

	Character _character;
	VehicleController _vehicle;
	VehicleController _currentVehicle;
	HeroWalletInfo _heroUpgrades;
	HeroTransformation _transformation;
	bool _dead;
	bool _pause;
	bool _playing;
	bool _transformed;
	float _invulnerableTime;

	public Character Character { get { return _character; } }
	public VehicleController Vehicle { get { return _vehicle; } }
	public VehicleController CurrentVehicle { get { return _currentVehicle; } }
	public bool Dead { get { return _dead; } }
	public bool Pause { get { return _pause; } }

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
	/// The first vehicle rides when none matches.
	/// </summary>
	void Awake()
	{
		HeroWalletInfo.HeroType selected = (HeroWalletInfo.HeroType)PlayerSaveUtil.Instance.SelectedHero;
		VehicleController[] vehicles = GetComponentsInChildren<VehicleController>(true);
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

		VehicleCollisionBehavior collision = _vehicle.GetComponent<VehicleCollisionBehavior>();
		collision.AddEventNotifyCollision(OnVehicleCollision);
		collision.AddEventNotifyTrigger(OnVehicleTrigger);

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
			_transformation.BeginTransformation(vehicleType, _transformationTime);
		}
	}

	void EndTransformation()
	{
		_transformed = false;
		LevelManager.Instance.FinishTransformation();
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
	/// A zombie kills with the death hit event, a prop with the death crash.
	/// </summary>
	void Hit(Collider other)
	{
		DestructableObjectBehavior destructable = other.GetComponent<DestructableObjectBehavior>();
		if (!_playing || _dead || destructable == null || !destructable.Harmful || !destructable.Hittable
			|| _invulnerableTime > 0f || _transformed)
		{
			return;
		}

		_dead = true;
		_playing = false;
		_currentVehicle.Break();
		_currentVehicle.ToggleEffects(false);

		if (other.GetComponent<ZombieController>() != null)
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
