/*
 * Accumulates one run's rewards, points, distance, combo, and kill and coin records in a singleton
 * that survives scene loads. Coin pickups and kills go through ProcessPoints, which applies the
 * combo, boost and vehicle multipliers and adds the result to the running total. The position of
 * each such event is logged. Reset clears the per-run counters and lists before a new run, and the
 * event lists exist only once Awake has run on the first instance. Update decays the combo bar and
 * raises the 9000 achievement once per run.
 */
using UnityEngine;
using System;
using System.Collections;

public class RewardTracker : MonoBehaviour
{
    private int _revivesUsed = 0;
	private DateTime _gameStart;
	private DateTime _gameEnd;
	private TimeSpan _gamePlayTimePassed;
    private float _distanceRan = 0;
    private float _deltaDistance = 0;
    private float _totalPoints = 0;
    private float _totalDistanceAndPoints = 0;
    private float _currentComboBarValue = 0;
    private int _playerMaxCombo = 0;
    /// <summary>
    /// Starts at 0 and Reset leaves it alone, so ProcessPoints yields 0 points until something sets
    /// it.
    /// </summary>
    private int _currentComboMultiplier = 0;
    private int _xpBeforeMissions = 0;
    private int _recordPointsBeforeThisRun = 0;
    private bool _newRecord = false;
	private int _amountOfCoinGained = 0;
	private int _amountOfZombiesKilled = 0;
	private int _boostPointsMultiplier = 1;
	private int _vehiclePointsMultiplier = 1;
    private ArrayList _missisonsCompletedThisRun;
    private ArrayList _zombieDeathsInfo;
    private ArrayList _coinCollectionInfo;
    
    public int RevivesUsed { get{ return _revivesUsed; } set{ _revivesUsed = value;} }
	
	public TimeSpan GamePlayTimePassed {
		get { return _gamePlayTimePassed; }
		set { _gamePlayTimePassed = value; }
	}
	
    public float DistanceRan { 
		get { return _distanceRan; }
		set { _distanceRan = value; }
	}
		
	public float DeltaDistance { 
		get { return _deltaDistance; }
		set { _deltaDistance = value; }
	}
	
    public float TotalPoints { 
		get { return _totalPoints; }
		set { _totalPoints = value; }
	}
	
	public float TotalDistanceAndPoints { 
		get { return _totalDistanceAndPoints; }
		set { _totalDistanceAndPoints = value; }
	}
	
	public int BoostPointsMultiplier {
		get { return _boostPointsMultiplier; }
		set { _boostPointsMultiplier = value; }
	}
	
	public int VehiclePointsMultiplier {
		get { return _vehiclePointsMultiplier; }
		set { _vehiclePointsMultiplier = value; }
	}
	
    public float CurrentComboBarValue { 
		get { return _currentComboBarValue; }
		set { _currentComboBarValue = value; }
	}
	
    public int PlayerMaxCombo { 
		get { return _playerMaxCombo; }
		set { _playerMaxCombo = value; }
	}
    
	public int CurrentComboMultiplier { 
		get { return _currentComboMultiplier; }
		set { _currentComboMultiplier = value; }
	}
	
    public int XpBeforeMissions { 
		get { return _xpBeforeMissions; }
		set { _xpBeforeMissions = value; }
	}
	
    public int RecordPointsBeforeThisRun { 
		get { return _recordPointsBeforeThisRun; }
		set { _recordPointsBeforeThisRun = value; }
	}
	
	public bool NewRecord {
		get { return _newRecord; }
		set { _newRecord = value; }
	}
	
    public ArrayList MissisonsCompletedThisRun { 
		get { return _missisonsCompletedThisRun; }
		set { _missisonsCompletedThisRun = value; }
	}
	
    public ArrayList ZombieDeathsInfo {
		get { return _zombieDeathsInfo; }
		set { _zombieDeathsInfo = value; }
	}
	
    public ArrayList CoinCollectionInfo {
		get { return _coinCollectionInfo; }
		set { _coinCollectionInfo = value; }
	}
	
	public int AmountOfZombiesKilled { get { return _amountOfZombiesKilled; } }
	
	public int AmountOfCoinGained { 
		get { return _amountOfCoinGained; }
		set { _amountOfCoinGained = value; }
	}
	
	private Action<CollectibleSpawner.CollectibleType, int> RewardGained;
	
	public void RegisterRewardCallback(Action<CollectibleSpawner.CollectibleType, int> rewardMethod)
	{
		// There is no duplicate check, so a handler registered twice is called twice per coin.
		RewardGained += rewardMethod;
	}
	
    public static RewardTracker Instance { get; private set; }

	public void AddReward(CollectibleSpawner.CollectibleType type, int amount, float metersOfCollection, float xOfCollection, int points = 0)
	{
		// Only coins are handled; any other type is ignored, with no callback or record.
		switch(type)
		{
			case CollectibleSpawner.CollectibleType.Coin:
				_amountOfCoinGained += amount;
				
				if(RewardGained != null)
				{
					RewardGained(type, amount);
				}
				
                GameUIManager.Instance.HUDPanel.AnimateHUDCoin();

                GamePositionInfo ginfo = new GamePositionInfo();
                ginfo.Meters = metersOfCollection;
                ginfo.XOfEvent = xOfCollection;
                // Coin count and coin points are separate: amount adds to the coin total, while
                // points go through the multipliers.
                ginfo.Points = ProcessPoints( points );
                _coinCollectionInfo.Add( ginfo );
				break;
		}
	}
	
    public int ProcessPoints( int reward ) {       
		// Example: reward 10, combo 2, boost 1 and vehicle 3 give 60, which is added to the total
		// and returned.
		int newPoints = reward * _currentComboMultiplier * _boostPointsMultiplier * _vehiclePointsMultiplier;
        _totalPoints += newPoints;    
        return newPoints;                    
	}
	
    public int AddBodyCount( float metersOfDeath, float xOfDeath, int points ) {
        _amountOfZombiesKilled ++;
        GamePositionInfo ginfo = new GamePositionInfo();
        ginfo.Meters = metersOfDeath;
        ginfo.XOfEvent = xOfDeath;
        ginfo.Points = ProcessPoints( points );
        _zombieDeathsInfo.Add( ginfo );
        // Returns the multiplied points, not the raw input.
        return ginfo.Points;
    }

    public bool HasCompletedMission(int indice)
    {
        // The list is filled with MissionInfo objects, so their Indice is compared.
        foreach (MissionInfo info in _missisonsCompletedThisRun)
        {
            if(info.Indice == indice)
            {
                return true;
            }
        }

        return false;
    }

    public void AddMissionComplete(MissionInfo info)
    {
        _missisonsCompletedThisRun.Add(info);
    }

    public long MergePointsAndDistance( int points, int distance ) {
        uint p = ( uint )points;
        uint d = ( uint )distance;
        // Points go in the high 32 bits and distance in the low 32; going through uint keeps the
        // bit pattern of negative values. Example: points 3 and distance 5 give 3 << 32 | 5 =
        // 12884901893.
        ulong pk = (( ulong )p ) << 32 | d;
        return ( long )pk;
    }
    public  int ExtractPointsFromCode( long code ) {
        ulong uCode = ( ulong )code;
        uint higher = ( uint )( uCode >> 32 );
        // Reverses the merge, returning the high half as a signed int.
        int lh = ( int )higher;
        return lh;
    }

    public  int ExtractDistanceFromCode( long code ) {
        ulong uCode = ( ulong )code;
        // Masks off the low 32 bits; with default unchecked casts, a distance of -1 stored as
        // 0xffffffff comes back as -1.
        uint lower = ( uint )(  uCode & 0xffffffff);
        int ll = ( int )lower;
        return ll;
    }



	void Awake()
	{    
        // Later instances neither become the singleton nor allocate lists; only the first is kept
        // across scene loads.
        if (RewardTracker.Instance == null)
		{
			RewardTracker.Instance = this;

            _missisonsCompletedThisRun = new ArrayList();
            _zombieDeathsInfo = new ArrayList();
            _coinCollectionInfo = new ArrayList();

			DontDestroyOnLoad(gameObject);
		}
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
    private void UpdateComboBar()
    {
        // Drains one unit per scaled second and stays within 0..1; for example, 0.5 reaches 0
        // after half a second.
        _currentComboBarValue -= Time.deltaTime;
        _currentComboBarValue = Mathf.Clamp(_currentComboBarValue, 0.0f, 1.0f);
    }


    /// <summary>
    /// Latches the 9000 achievement so it fires once per run when points plus meters reach 9000;
    /// Reset clears it.
    /// </summary>
    private bool _over9000 = false;

	void Update () 
	{
        UpdateComboBar();
        // Over 9000
        if (!this._over9000 && this._totalPoints + this._distanceRan >= 9000f)
        {

            this._over9000 = true;
            AchievementManager.Instance.NotifyTrigger("reach9000");
        }
	}
	
	public void RegisterStartTime()
	{
		// Wall-clock time, so the measured span includes time spent paused or with time scale at
		// 0.
		_gameStart = System.DateTime.Now;
	}
	
	public void RegisterEndTime()
	{
		_gameEnd = System.DateTime.Now;
		_gamePlayTimePassed = _gameEnd - _gameStart;
	}

    public void Reset()
    {
		// The combo bar and multiplier, delta distance and the record fields are not reset here.
		_boostPointsMultiplier = 1;
		_vehiclePointsMultiplier = 1;
        _totalPoints = 0;
        _distanceRan = 0;
        _revivesUsed = 0;
        _amountOfCoinGained = 0;
        _amountOfZombiesKilled = 0;
        this._over9000 = false;

        // The lists are cleared rather than replaced, so anyone holding them through the
        // properties sees them empty.
        _missisonsCompletedThisRun.Clear();
        _zombieDeathsInfo.Clear();
        _coinCollectionInfo.Clear();

        // Max combo is reloaded from saved player data rather than zeroed.
        _playerMaxCombo = PlayerSaveUtil.Instance.PlayerMaxCombo();
    }

    public void UpdateDistance(float distance) 
	{
		// Delta is the change since the previous call; for example, 120 then 125 gives 5. Right
		// after Reset, the first delta is the full distance.
		_deltaDistance = distance - _distanceRan;
        _distanceRan = distance;
    }
}
