/*
 * Base for vehicle shooters: it holds the per-level tables for fire power, range and fire rate,
 * plus the shared countdown, cadence and shooting flag that subclasses such as the Lambretta
 * shooter drive from their Update.
 */
using UnityEngine;

[RequireComponent (typeof (VehicleController))]
public class VehicleShootBehavior : MonoBehaviour
{
	public ObjectPoolModel[] _projectilesConfig;
	
	protected float _shootCountDown = 0;
	protected float _shootCandence = 1;
	protected int _projectileCounter = 0;
	protected VehicleController _vehicle;
	
	public AudioSource _shootSound;
	
	protected bool _shooting = false;
	
	/// <summary>
	/// Scales bullet damage, and Setup resets it to 1.
	/// </summary>
	public int _currentDamageMultiplier = 1;
	
	protected int _currentFirePower = 0;
	protected int _currentFireRange = 0;
	
	protected float _currentMinFireRate = 0;
	protected float _currentMaxFireRate = 0;
	
	public int CurrentFirePower
	{
		get
		{
			return _currentFirePower;
		}
	}
	
	public int CurrentFireRange
	{
		get
		{
			return _currentFireRange;
		}
	}
	
	public float CurrentMinFireRate
	{
		get
		{
			return _currentMinFireRate;
		}
	}
	
	public float CurrentMaxFireRate
	{
		get
		{
			return _currentMaxFireRate;
		}
	}

	public float[] _minFireRates;
	
	public float[] MinFireRates
	{
		get
		{
			return this._minFireRates;
		}
	}

	public float[] _maxFireRates;
	
	
	public float[] MaxFireRates
	{
		get
		{
			return this._maxFireRates;
		}
	}

	public int[] _fireRange;
	
	public int[] FireRange
	{
		get
		{
			return this._fireRange;
		}
	}
	
	public int[] _firePower;
	
	public int[] FirePower
	{
		get
		{
			return this._firePower;
		}
	}

	public int CurrentDamageMultiplier
	{
		get
		{
			return this._currentDamageMultiplier;
		}
		set
		{
			this._currentDamageMultiplier = value;
		}
	}
	
	/// <summary>
	/// Reads the selected hero's Power, Range and FireRate upgrade levels and picks the matching
	/// entry from each table, so every table needs one entry per possible level. A first cadence is
	/// drawn between the chosen min and max fire rates; for example, 0.2 and 0.4 put the first shot
	/// 0.2 to 0.4 seconds after shooting starts.
	/// </summary>
	public void Setup()
	{	
		HeroWalletInfo.HeroType id = (HeroWalletInfo.HeroType)PlayerSaveUtil.Instance.SelectedHero;
		
		int attLvl = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeLvl(id, HeroUpgrade.AttributeType.Power);

		_currentFirePower = _firePower[attLvl];
		
		attLvl = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeLvl(id, HeroUpgrade.AttributeType.Range);
		_currentFireRange = _fireRange[attLvl];
	
		attLvl = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeLvl(id, HeroUpgrade.AttributeType.FireRate);
		
		_currentMinFireRate = _minFireRates[attLvl];
		_currentMaxFireRate = _maxFireRates[attLvl];

		_shootCandence = UnityEngine.Random.Range(_currentMinFireRate, _currentMaxFireRate);

		_currentDamageMultiplier = 1;
	}
}
