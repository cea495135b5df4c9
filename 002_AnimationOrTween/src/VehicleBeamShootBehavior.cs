/*
 * Fires a staged beam from the vehicle's Visual/MiddleGun child while the VehicleController has
 * shooting enabled and is not paused. Start takes one pooled effect per BeamConfiguration, keeps
 * it inactive at the gun and stores its BeamBehavior. UpdateBeam then grows a focus timer and
 * keeps only the effect for the current stage active. The controller drives this component through
 * the ToggleEnable and AllocateEffects callbacks registered in Awake.
 */
using UnityEngine;

[RequireComponent (typeof (VehicleController))]
public class VehicleBeamShootBehavior : MonoBehaviour {
	
	[System.Serializable]
	public class BeamConfiguration
	{
		/// <summary>
		/// At Start only the effect's name is used, to take a pooled instance. _beamFocusStageStart
		/// is the focus time, in seconds of frame time, that the timer must exceed to reach this
		/// stage.
		/// </summary>
		public Effect	_beamEffect;
		public float	_beamDamage;
		public float	_damageRateTime;
		public float	_beamFocusStageStart;
		
		public float BeamDamage 			{ get { return _beamDamage; } 			set { _beamDamage = value; } } 
		public Effect BeamEffect 			{ get { return _beamEffect; } 			set { _beamEffect = value; } }
		public float BeamFocusStageStart	{ get { return _beamFocusStageStart; } 	set { _beamFocusStageStart = value; } }		
		public float DamageRateTime			{ get { return _damageRateTime; } 		set { _damageRateTime = value; } }		
	}
	
	public AudioSource						_shootSound;
	
	public BeamConfiguration[]				_beamConfigurations;
	
	private int								_beamCurrentStage = 0;
	private float							_beamFocusTimer = 0.0f;
	
	private bool							_resetBeam = false;
	
	public BeamBehavior[] 					_beamBehavior;
	
	private Transform						_middleGun;
	private VehicleController				_vehicle;
	private bool							_shooting;
	
	void Awake()
	{
		_vehicle = gameObject.GetComponent<VehicleController>();
		_vehicle.AddEventNotifyEnable(ToggleEnable);
		_vehicle.AddEventAllocateEffects(AllocateEffects);
	}
	
	// Use this for initialization
	void Start () {
	
		_middleGun = transform.FindChild("Visual/MiddleGun").transform;

		_beamCurrentStage = 0;
		_resetBeam = true;
		
		// Index i of this array holds the effect for configuration i, and UpdateBeam relies on the
		// two arrays lining up.
		_beamBehavior = new BeamBehavior[_beamConfigurations.Length];
		
		for(int i=0;i<_beamConfigurations.Length;i++)
		{			
			Effect e = EffectSpawner.Instance.AcquireEffect(_beamConfigurations[i].BeamEffect.name);
			e.transform.parent = transform;
			e.transform.position = _middleGun.position;
			e.transform.rotation = _middleGun.rotation;
			e.gameObject.SetActive(false);
			
			_beamBehavior[i] = e.GetComponent<BeamBehavior>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(_shooting && (!_vehicle.Pause))
		{
			UpdateBeam();
		}
	}
	
	public void AllocateEffects()
	{
		foreach(BeamConfiguration b in _beamConfigurations)
		{
			EffectSpawner.Instance.AllocateEffects(b.BeamEffect);
		}
	}
	
	public void UpdateBeam()
	{
		// Only Start sets _resetBeam, so the first UpdateBeam call starts at stage 0 with a zero
		// timer. From then on the timer keeps growing across later calls.
		if(_resetBeam)
		{
			_beamFocusTimer = 0.0f;
			_beamCurrentStage = 0;
			_resetBeam = false;
		}
		else
		{
			_beamFocusTimer += Time.deltaTime;
			// The stage is the highest index whose BeamFocusStageStart is below the focus time; for
			// thresholds 0, 1 and 2, a time of 1.5 gives stage 1.
			_beamCurrentStage = 0;
			for(int i=0;i<_beamConfigurations.Length;i++)
			{
				if(_beamFocusTimer>_beamConfigurations[i].BeamFocusStageStart)
					_beamCurrentStage = i;
			}
		}
		
		for(int i=0;i<_beamConfigurations.Length;i++)
		{
			if(_beamCurrentStage == i)
			{
				// The effect is parented to the gun and placed there only when it is switched on.
				// An already active beam stays parented and follows the gun.
				if(!_beamBehavior[i].gameObject.activeSelf)
				{
					_beamBehavior[i].gameObject.SetActive(true);
					_beamBehavior[i].transform.parent = _middleGun;
					_beamBehavior[i].transform.position = _middleGun.position;
				}
			}
			else
			{
				_beamBehavior[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void ToggleEnable(bool enable)
	{
		_shooting = enable;
	}
}
