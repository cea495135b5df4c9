using UnityEngine;

/// <summary>
/// The player's hero: the character model, the vehicle it rides and its upgrades. Touch drags
/// steer the vehicle sideways within the road while playing; it can be paused, made invulnerable
/// for a while and transformed (the level switches to the transformation's words until the
/// HeroTransformation timer runs out).
/// </summary>
public class HeroController : MonoBehaviour
{
	public Character _character;
	public VehicleController _vehicle;
	/// <summary>
	/// Sideways world units per screen pixel dragged.
	/// </summary>
	public float _inputSensitivity = 0.02f;
	public float _transformationTime = 10f;

	VehicleController _currentVehicle;
	HeroWalletInfo _heroUpgrades;
	HeroTransformation _transformation;
	bool _dead;
	bool _pause;
	bool _playing;
	float _invulnerableTime;
	int _damageMultiplier = 1;
	float _inputX;
	float _targetX;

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

	void Awake()
	{
		if (!_character)
		{
			_character = GetComponentInChildren<Character>();
		}
		if (!_vehicle)
		{
			_vehicle = GetComponentInChildren<VehicleController>();
		}
		_currentVehicle = _vehicle;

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
		_targetX = _currentVehicle.transform.position.x;
		_currentVehicle.ToggleEffects(true);
		SceneBlockManager.Instance.SetHalt(false);
	}

	public void SetPause(bool pause)
	{
		_pause = pause;
		if (_currentVehicle)
		{
			_currentVehicle.Pause = pause;
		}
	}

	public void SetInvulnerable(float time)
	{
		_invulnerableTime = time;
		_currentVehicle.Invulnerable(true);
		_currentVehicle.Blink(true, _character);
	}

	public void SetDamageMultiplier(int multiplier)
	{
		_damageMultiplier = multiplier;
	}

	public void BeginTransformation(ContentEnums.HeroTransformationType type)
	{
		LevelManager.Instance.StartTransformation(type);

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
		LevelManager.Instance.FinishTransformation();
	}

	public void InputDown(Vector3 position)
	{
		_inputX = position.x;
	}

	/// <summary>
	/// Drags move the steering target by the drag distance, kept between the road's spawn limits.
	/// </summary>
	public void InputHold(Vector3 position)
	{
		if (!_playing || _pause || _dead)
		{
			return;
		}

		SceneBlockManager road = SceneBlockManager.Instance;
		_targetX = Mathf.Clamp(_targetX + (position.x - _inputX) * _inputSensitivity, road.GetMinSpawnPosition(), road.GetMaxSpawnPosition());
		_inputX = position.x;

		Vector3 target = _currentVehicle.transform.position;
		target.x = _targetX;
		_currentVehicle.MovePosition(target);
	}

	public void InputUp(Vector3 position)
	{
		if (_playing && !_pause && !_dead)
		{
			_currentVehicle.Break();
		}
	}
}
