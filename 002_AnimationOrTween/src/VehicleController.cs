/*
 * Drives a player vehicle: it turns requested target positions into a rigidbody velocity, blinks
 * its mesh renderers, resizes its box collider, switches its layer and trigger state, and swaps
 * between High and Low child models. Shooting components on the same object register callbacks
 * through AddEventNotifyEnable and AddEventAllocateEffects in their own Awake, and ToggleEffects
 * and AllocateEffects later invoke them. Velocity requests are stored by MovePosition or Break and
 * reach the rigidbody only in the next unpaused Update. Start reads the selected hero and its
 * magnet upgrade level from the player save.
 */
using UnityEngine;
using System;

public class VehicleController : MonoBehaviour
{
	public HeroWalletInfo.HeroType _heroType;
	
	public HeroWalletInfo.HeroType HeroType
	{
		get
		{
			return this._heroType;
		}
	}

	public float _magnetVelocity = 5;

	public float MagnetVelocity
	{
		get
		{
			return this._magnetVelocity;
		}
	}

	/// <summary>
	/// Indexed by the hero's magnet upgrade level in Start, so it needs an entry for every level
	/// the save can hold.
	/// </summary>
	public float[] _magnetRanges;

	public float[] MagnetRanges
	{
		get
		{
			return this._magnetRanges;
		}
	}

	public GameObject[] _shootEffects;

	public GameObject AnimationRoot
	{
		get
		{
			return this._animationRoot;
		}
		set
		{
			this._animationRoot = value;
		}
	}
	
	public ContentEnums.HeroTransformationType _type;

	public ContentEnums.HeroTransformationType Type
	{
		get
		{
			return this._type;
		}
	}

	public float _transformationZombieHitDamage = 2;
	public float _transformationObjectHitDamage = 2;
	
	public float TransformationObjectHitDamage
	{
		get
		{
			return this._transformationObjectHitDamage;
		}
	}
	
	public float TransformationZombieHitDamage
	{
		get
		{
			return this._transformationZombieHitDamage;
		}
	}
	
	/// <summary>
	/// Scales the gap to the target into a velocity in MovePosition: a target 0.5 units away gives
	/// 10 units per second.
	/// </summary>
	float _speedConstant = 20;
	
	public string _tagEffectVehicleExplosion;
	
	Vector3 _velocitySpeed = Vector3.zero;

	public GameObject _animationRoot;

	public string _loopSound;
	bool _loopSoundPlaying;

	bool _pause;

	public bool Pause
	{
		get
		{
			return this._pause;
		}
		set
		{
			this._pause = value;
		}
	}

	/// <summary>
	/// Multicast delegates filled by the Add methods; they stay null until a listener is added,
	/// hence the null checks before each call.
	/// </summary>
	Action<bool> EventNotifyEnable;
	Action EventAllocateEffects;

	bool _effectsEnabled;

	/// <summary>
	/// Looks up the optional "Low" and "High" child nodes; SetupModel does nothing unless both are
	/// found.
	/// </summary>
	void Awake()
	{
		GameObject nodeLow = Utils.GetNode("Low", this.gameObject);
		if (nodeLow != null)
		{
			_vehicleLow = nodeLow.transform;
		}

		GameObject nodeHigh = Utils.GetNode("High", this.gameObject);
		if (nodeHigh != null)
		{
			_vehicleHigh = nodeHigh.transform;
		}
	}

	void Start()
	{
		_updateVelocity = false;
		_velocitySpeed = Vector3.zero;
		
		_animation = base.gameObject.GetComponentInChildren<Animation>();
		
		// Replaces any inspector value with the hero chosen in the player save.
		_heroType = (HeroWalletInfo.HeroType)PlayerSaveUtil.Instance.SelectedHero;
		
		int attLvl = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeLvl(_heroType, HeroUpgrade.AttributeType.Magnet);
	
		this._currentMagnetLevel = this._magnetRanges[attLvl];
		
		_collider = base.GetComponent<BoxCollider>();
		if (_collider != null)
		{
			// Kept so RestoreCollider can undo any number of IncreaseCollider calls.
			_originalColliderSize = _collider.size;
		}
		
		_renderer = base.gameObject.GetComponentsInChildren<MeshRenderer>();

		SetupModel(true);
	}

	private Transform _vehicleLow;
	private Transform _vehicleHigh;

	private bool _updateVelocity;
	
	private Animation _animation;
	
	private Transform _vehicleBasePosition;
	
	private float _currentMagnetLevel = 0;
	
	private BoxCollider _collider;
	private Vector3 _originalColliderSize;
	
	private MeshRenderer[] _renderer;
	
	/// <summary>
	/// Blink timing in seconds: the visible phase lasts twice this (0.04) and the hidden phase once
	/// (0.02).
	/// </summary>
	private float _blinkTime = .02f;
	private float _blinkTimer = 0;
	private bool _toggle = false;
	private bool _blinking = false;

	private Character _character = null;
	
	void Update()
	{
		// While paused, the body is held still every frame, and a pending velocity request stays
		// flagged until the first unpaused frame.
		if (_pause)
		{
			rigidbody.velocity = Vector3.zero;
			return;
		}

		if (_updateVelocity)
		{
			_updateVelocity = false;
			rigidbody.velocity = _velocitySpeed;
		}

		if (_blinking)
		{
			if (_blinkTimer > 0)
			{
				_blinkTimer -= Time.deltaTime;
			}
			else
			{
				// When the timer runs out, visibility flips; showing sets 0.04 s and hiding sets
				// 0.02 s, so the mesh is visible about two thirds of the time.
				_toggle = !_toggle;
				_blinkTimer = _blinkTime * (_toggle ? 2 : 1);
				
				SetEnableRenderer(_toggle);
			}
		}
	}

	public void ExplosionEffect()
	{
	}

	public void AllocateEffects()
	{
		if (EventAllocateEffects != null)
		{
			EventAllocateEffects();
		}
	}

	public void ToggleEffects(bool enable)
	{
		// The loop sound is started or stopped only when a sound name is set; the shoot effects
		// and listeners are switched either way.
		if (this._loopSound != null && _loopSound != string.Empty)
		{
			this._loopSoundPlaying = enable;
			
			if (enable)
			{
				SoundController.Instance.PlaySFX(this._loopSound);
			}
			else
			{
				SoundController.Instance.StopSFX(this._loopSound);
			}
		}

		foreach (GameObject shootEffect in _shootEffects)
		{
			shootEffect.SetActive(enable);
		}

		// Listeners such as the shooting behaviors start or stop firing along with the effects.
		if (EventNotifyEnable != null)
		{
			EventNotifyEnable(enable);
		}
	}

	public Animation GetAnimation()
	{
		return this._animation;
	}

	public void PlayVehicleExplosionEffect()
	{
		// Takes a pooled effect by tag, registers it with the scene block manager and places it at
		// the vehicle, then hides only the renderer on this object, not those on its children.
		Effect effect = EffectSpawner.Instance.AcquireEffect(_tagEffectVehicleExplosion);
		if (effect != null)
		{
			SceneBlockManager.Instance.AddGameObject(effect.gameObject);
			effect.transform.position = this.transform.position;
		}
		
		if (base.gameObject.renderer != null)
		{
			base.gameObject.renderer.enabled = false;
		}
	}

	public void AddEventNotifyEnable(Action<bool> eventNotifyEnable)
	{
		this.EventNotifyEnable += eventNotifyEnable;
	}

	public void AddEventAllocateEffects(Action eventAllocateEffects)
	{
		this.EventAllocateEffects += eventAllocateEffects;
	}

	public Transform VehicleBasePosition
	{
		get
		{
			return this._vehicleBasePosition;
		}
		set
		{
			this._vehicleBasePosition = value;
		}
	}
	
	public float CurrentMagnetLevel
	{
		get
		{
			return this._currentMagnetLevel;
		}
	}

	public void MovePosition(Vector3 targetPosition)
	{
		this._updateVelocity = true;
		
		// The velocity is computed from the current position, but it reaches the rigidbody only in
		// Update, so of two calls in one frame the later one wins.
		_velocitySpeed = (targetPosition - transform.position) * _speedConstant;
	}

	/// <summary>
	/// Queues a zero velocity the same way, stopping the body on the next unpaused frame.
	/// </summary>
	public void Break()
	{
		this._updateVelocity = true;
		
		_velocitySpeed = Vector3.zero;
	}

	/// <summary>
	/// Multiplies the current size, so calls compound: two calls with 2 give four times the
	/// original size.
	/// </summary>
	public void IncreaseCollider(float multiplier)
	{
		if (_collider != null)
		{
			_collider.size *= multiplier;
		}
	}

	public void RestoreCollider()
	{
		if (_collider != null)
		{
			_collider.size = _originalColliderSize;
		}
	}

	public void Intangible(bool enabled)
	{
		if (enabled)
		{
			gameObject.layer = LayerMask.NameToLayer("PlayerIntangible");
		}
		else
		{
			gameObject.layer = LayerMask.NameToLayer("Player");
		}
	}

	public void Invulnerable(bool enabled)
	{
		if (enabled)
		{
			// A trigger collider reports overlaps but gives no physical collision response.
			collider.isTrigger = true;
		}
		else
		{
			collider.isTrigger = false;
		}
	}

	/// <summary>
	/// The character passed in also receives each visibility change; turning blinking off resets
	/// the cycle and leaves everything visible.
	/// </summary>
	public void Blink(bool enabled, Character character)
	{
		_character = character;
		
		_blinking = enabled;
		if (_blinking)
		{
			_blinkTimer = _blinkTime;
		}
		else
		{
			_blinkTimer = 0;
			_toggle = false;
			
			SetEnableRenderer(true);
		}
	}

	public void SetEnableRenderer(bool enable)
	{
		if (_character)
		{
			// Forwarded by method name with SendMessage, so the character receives it through its
			// own SetEnableRenderer method.
			_character.SendMessage("SetEnableRenderer", enable);
		}
		
		if (_renderer != null)
		{
			foreach (MeshRenderer rend in _renderer)
			{
				rend.enabled = enable;
			}
		}
	}

	/// <summary>
	/// Activates one model and deactivates the other; Start picks the high model.
	/// </summary>
	public void SetupModel(bool high)
	{
		if (_vehicleHigh == null || _vehicleLow == null)
		{
			return;
		}

		if (high)
		{
			_vehicleHigh.gameObject.SetActive(true);
			_vehicleLow.gameObject.SetActive(false);
		}
		else
		{
			_vehicleHigh.gameObject.SetActive(false);
			_vehicleLow.gameObject.SetActive(true);
		}
	}
}
