/*
 * Persistent singleton that keeps a fixed number of parallel missions drafted from easy, medium
 * and hard tiers, skipping any mission already current or completed. Awake loads the current and
 * completed missions from the save and fills any empty slots. StartTracking flattens the
 * objectives of the current missions and snapshots copies of the missions. The Register methods
 * then pass game events to every objective, and Update checks completion each frame while a game
 * runs. After a run, CheckForNoneObjectives, ResetMissionStatsThisRun and
 * RemoveCompletedMissionsFromCurrent act on the same _currentMissions and on RewardTracker's
 * completed-this-run list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using static ContentEnums;

public class MissionTracker : MonoBehaviour
{
    public MissionInfo _moreMissionCommingSoon;
    public MissionInfo[] _easyMissions;
    public MissionInfo[] _mediumMissions;
    public MissionInfo[] _hardMissions;

    /// <summary>
    /// Number of mission slots; DraftNewMission stops adding missions once the current list reaches
    /// this count.
    /// </summary>
    public int _amountOfParalelMissions = 3;

    public string _hintTag = "MissionProgressAlert";
    public float _hintTimer = 0.5f;

    /// <summary>
    /// Flat list of the current missions' objectives, rebuilt by InitTracker; every Register call
    /// and every completion check walks it.
    /// </summary>
    private ArrayList _allObjectives;

    private List<MissionInfo> _allMissions;

    /// <summary>
    /// Copies of the current missions, taken at the start of a run and restored by
    /// ResetMissionStatsThisRun.
    /// </summary>
    private ArrayList _missionsBeforeRun;

    private MissionInfo[] _currentMissions;

    private ArrayList _completedMissions;

    /// <summary>
    /// Scratch list that GetUniqueMission reuses to sort and filter one tier.
    /// </summary>
    private BetterList<MissionInfo> _missionHelper;

    public int AmountOfParalelMissions { get { return _amountOfParalelMissions; } }

	public MissionInfo MoreMissionCommingSoon
	{
		get { return _moreMissionCommingSoon; }
	}

    public MissionInfo[] CurrentMissions { get { return _currentMissions; } }

    public ArrayList CompletedMissions 
	{ 
		get { return _completedMissions; }
	}

    public static MissionTracker Instance 
    { 
    	get; 
    	private set; 
    }

	void Awake ()
	{
		// Only the first instance becomes Instance. A copy (the scene loaded again) stops here:
		// its drafts would renumber and reset the mission assets the instance holds.
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else return;

		// All three tiers in easy, medium, hard order, kept for FindMissionById.
		_allMissions = new List<MissionInfo>();

		foreach(var currentMission in _easyMissions ) 
		{
			_allMissions.Add(currentMission);
		}

		foreach(var currentMission in _mediumMissions ) 
		{
			_allMissions.Add(currentMission);
		}

		foreach(var currentMission in _hardMissions  ) 
		{
			_allMissions.Add(currentMission);
		}

		_completedMissions = PlayerSaveUtil.Instance.LoadCompletedMissions();
		// The as cast yields null when the saved value is not a MissionInfo array; RefreshMissions
		// then drafts a full set.
		_currentMissions = PlayerSaveUtil.Instance.LoadCurrentMissions() as MissionInfo[];

		RefreshMissions();

		if (_missionHelper == null)
		{
			_missionHelper = new BetterList<MissionInfo>();
		}
		_missionHelper.Clear();
	}

	public MissionInfo FindMissionById(string missionID)
    {
    	foreach(var currentMission in _allMissions) 
		{
			if (currentMission.MissionID == missionID)
				return currentMission;
		}

		// The placeholder is checked last, so a tier mission with the same ID takes precedence.
		if(_moreMissionCommingSoon.MissionID == missionID)
			return _moreMissionCommingSoon;

		return null;
    }

    public GameObject InstantiateIconOfMission(string missionID)
    {
    	var missionInfo = FindMissionById(missionID);
    	GameObject obj = null;

    	if(missionInfo != null)
    	{
    		// Returns a new instance of the icon prefab, or null for an unknown ID; the caller
    		// must destroy it.
    		obj = Instantiate(missionInfo.Icon) as GameObject;
    	}

    	return obj;
    }

    public GameObject InstantiateIconBgOfMission(string missionID)
    {
    	var missionInfo = FindMissionById(missionID);
    	GameObject obj = null;

    	if(missionInfo != null)
    	{
    		obj = Instantiate(missionInfo.IconBg) as GameObject;
    	}

    	return obj;
    }

    public void RefreshMissions()
    {
    	// Example: with 3 slots and 1 loaded mission, 3 - 1 = 2 drafts run, each starting at the
    	// easy tier.
    	if (_currentMissions == null || _currentMissions.Length < _amountOfParalelMissions)
        {
        	int indexOffset = _currentMissions == null ? 0 : _currentMissions.Length;

            for (int i = 0; i < _amountOfParalelMissions - indexOffset; i++)
                DraftNewMission();
        }
    }

    private bool MissionAlreadyExists(MissionInfo missionToTest)
    {
        // With neither current nor completed missions, nothing can be taken yet.
        if (_currentMissions == null && _completedMissions == null)
            return false;

        bool missionAlreadyExists = false;

        // A matching ID in either list marks the mission as taken, so completed missions are not
        // redrafted.
        if (_currentMissions != null)
        {
            foreach (MissionInfo current in _currentMissions)
            {
                if (current.MissionID == missionToTest.MissionID)
                    missionAlreadyExists = true;
            }
        }

        if (_completedMissions != null)
        {
            foreach (MissionInfo current in _completedMissions)
            {
                if (current.MissionID == missionToTest.MissionID)
                    missionAlreadyExists = true;
            }
        }

        return missionAlreadyExists;
    }

    private MissionInfo GetUniqueMission(int difficulty)
    {
    	if (_missionHelper == null)
        {
            _missionHelper = new BetterList<MissionInfo>();
        }
        _missionHelper.Clear();

    	// Any difficulty other than 0 or 1 selects the hard tier.
    	var list = difficulty == 0 ? _easyMissions : 
               			difficulty == 1 ? _mediumMissions : _hardMissions;

        foreach(var current in list)
        {
        	_missionHelper.Add(current);
        }

        // The first sorted mission that is neither current nor completed is picked, its
        // RoundRobinCounter raised and its tier recorded on it.
        _missionHelper.Sort(MissionInfo.CompareMission);

        while (_missionHelper.size > 0)
        {
        	var current = _missionHelper[0];
            if (!MissionAlreadyExists(current))
            {
                current.RoundRobinCounter++;
                current.MissionDificulty = (MissionInfo.Dificulty)difficulty;
                return current;
            }
            // Removing the rejected candidate makes index 0 the next one; the loop ends when the
            // tier runs out.
            _missionHelper.Remove(current);
        }


		// A tier with nothing left yields a fresh copy of the coming-soon placeholder.
		return Instantiate(_moreMissionCommingSoon) as MissionInfo;

    }

    public MissionInfo DraftNewMission(int lastDificulty = 0)
    {
        ArrayList missions = new ArrayList();
        // Missions finished in the last run first move into the completed list and are reported to
        // analytics, so MissionAlreadyExists rejects them below. The run list is then emptied so
        // they are not added twice.
        foreach (MissionInfo info in RewardTracker.Instance.MissisonsCompletedThisRun)
        {
            Instance.CompletedMissions.Add(info);
            AnaliticsManager.Instance.RegisterMissionCompleteEvent(info);
        }
        RewardTracker.Instance.MissisonsCompletedThisRun.Clear();

        if (_currentMissions != null)
            for (int i = 0; i < _currentMissions.Length; i++)
                missions.Add(_currentMissions[i]);

        MissionInfo newMission = GetUniqueMission(lastDificulty);

        int nextDificulty = lastDificulty + 1;
        // While the result reports IsMoreMissionsSoon, harder tiers are tried; the loop stops at
        // Dificulty.Count, so if every tier is exhausted the placeholder itself is drafted.
        while(newMission.IsMoreMissionsSoon)
        {
        	if(nextDificulty >= (int)MissionInfo.Dificulty.Count)
        		break;

        	newMission = GetUniqueMission(nextDificulty);
			nextDificulty ++;
        }

        if (missions.Count < _amountOfParalelMissions && newMission != null)
        {
            newMission.ResetMission();
            missions.Sort(new SortMissionInfos());

            // Takes the first gap in the 1-based Indice sequence: current indices 1 and 3 stop the
            // scan at 3 and give 2, while 1 and 2 give 3.
            int index = 1;
            foreach (MissionInfo current in missions)
            {
                if (index < current.Indice)
                    break;

                index++;
            }

            missions.Add(newMission);
            newMission.Indice = index;

            // The array is replaced only when a slot is free; otherwise the drafted mission is
            // returned without being added.
            _currentMissions = missions.ToArray(typeof(MissionInfo)) as MissionInfo[];
        }

        return newMission;
    }

	void Start ()
	{

	}

	public void InitTracker ()
	{
		if (_allObjectives == null)
		{
			_allObjectives = new ArrayList();
		}

		if (_missionsBeforeRun == null)
			_missionsBeforeRun = new ArrayList();

		_missionsBeforeRun.Clear();

		_allObjectives.Clear();

		// Each objective gets its owner mission set, so completion checks and RewardTracker
		// lookups can reach the mission through it.
		foreach  (MissionInfo current in _currentMissions)
		{
			foreach (ZombieMissionObjective info in current.ZombieObjectives)
			{
				info.OwnerMission = current;
				_allObjectives.Add(info);
			}

			foreach (ObstacleMissionObjective info in current.ObstacleObjectives)
			{
				info.OwnerMission = current;
				_allObjectives.Add(info);
			}

			foreach (ConsumeMissionObjective info in current.ConsumeObjectives)
			{
				info.OwnerMission = current;
				_allObjectives.Add(info);
			}

			foreach (MissionObjective info in current.Objectives)
			{
				info.OwnerMission = current;
				_allObjectives.Add(info);
			}

			// A mission already complete before the run goes onto RewardTracker's
			// completed-this-run list, so the next draft files it as completed.
			if (current.IsCompleted)
			{
				RewardTracker.Instance.MissisonsCompletedThisRun.Add(current);
			}
		}

		foreach(MissionObjective current in _allObjectives)
		{
			if (current.Completed < 0)
			{
				current.Completed = 0;
			}

			// Non-progressive missions and the no-kill and no-destroy objectives restart at 0 each
			// run; other progressive objectives keep their count.
			if (!current.OwnerMission.Progressive || current.Type == MissionObjective.ObjectiveType.KillNoZombie || current.Type == MissionObjective.ObjectiveType.DestroyNoObstacle)
			{
				current.Completed = 0;
			}
		}
	}

	public void StartTracking ()
	{
		// Order matters: InitTracker clears _missionsBeforeRun, so the snapshot must be taken
		// after it.
		InitTracker ();
		SaveMissionStatsBeforeRun();
	}

	public bool RegisterCollection (int val)
	{
		bool missionUpdated = false;
		foreach (MissionObjective current in _allObjectives)
		{
			// |= still calls every objective after one has reported progress, so no objective
			// misses the event.
			missionUpdated |= current.RegisterCollection(val);
		}
		return missionUpdated;
	}

	public bool RegisterKill (GameObject destroyedObject)
	{
		bool missionUpdated = false;
		// The zombie type is resolved once and shared with every objective; obstacle objectives
		// answer false to kills.
		ZombieBehaviorType type = ZombieManager.GetZombieType(destroyedObject);
		foreach (MissionObjective current in _allObjectives)
		{
			missionUpdated |= current.RegisterKill(type);
		}

		return missionUpdated;
	}

	public void RegisterFriendPass ()
	{
		foreach (MissionObjective current in _allObjectives)
		{
			current.RegisterFriendPass();
		}
	}

	public void RegisterUsedConsumable (BoostWalletInfo.BoostType boostType)
	{
		foreach (MissionObjective current in _allObjectives) 
		{
			current.RegisterConsumableUsed (boostType);
		}
	}

	public bool RegisterObjectDestruction (GameObject instanceOfObstacle)
	{
		bool missionUpdated = false;
		foreach (MissionObjective current in _allObjectives)
		{
			missionUpdated |= current.RegisterObjectDestruction(instanceOfObstacle);
		}

		return missionUpdated;
	}

	private bool IsNoneObjectiveNotCompleted(MissionObjective objective)
	{
		MissionObjective.ObjectiveType NoKill = MissionObjective.ObjectiveType.KillNoZombie; 
		MissionObjective.ObjectiveType NoDestroy = MissionObjective.ObjectiveType.DestroyNoObstacle; 

		// A no-kill or no-destroy objective fails as soon as its count is above 0, e.g. a single
		// kill.
		return (objective.Type == NoKill || objective.Type == NoDestroy) && objective.Completed > 0;
	}

	public bool MissionCompleted (MissionInfo info)
	{
		bool missionCompleted = true;

		foreach (MissionObjective current in info.Objectives)
		{
			if (current.Completed < current.Quantity  || IsNoneObjectiveNotCompleted(current))
			{
				missionCompleted = false;
			}
		}

		foreach (ZombieMissionObjective current in info.ZombieObjectives)
		{
			if (current.Completed < current.Quantity || IsNoneObjectiveNotCompleted(current))
			{
				missionCompleted = false;
			}
		}

		foreach (ObstacleMissionObjective current in info.ObstacleObjectives)
		{
			if (current.Completed < current.Quantity || IsNoneObjectiveNotCompleted(current))
			{
				missionCompleted = false;
			}
		}

		// Consume objectives are checked against Quantity only, without the none rule.
		foreach (ConsumeMissionObjective current in info.ConsumeObjectives)
		{
			if (current.Completed < current.Quantity)
			{
				missionCompleted = false;
			}
		}
		return missionCompleted;
	}

	private bool IsNoneMission(MissionObjective.ObjectiveType type)
	{
		return type == MissionObjective.ObjectiveType.KillNoZombie || type == MissionObjective.ObjectiveType.DestroyNoObstacle;
	}

	private bool HasNoneObjective(MissionInfo info)
	{
		// Searches only the flattened list, so it sees only missions set up by InitTracker.
		foreach (MissionObjective current in _allObjectives)
		{
			if (current.OwnerMission == info && IsNoneMission(current.Type))
				return true;
		}
		return false;
	}

	private void CheckCurrentObjectives (float amountRan)
	{
		bool showComplete = false;
		if (_allObjectives != null)
		{
			foreach (MissionObjective current in _allObjectives)
			{	
				// An objective is skipped once RewardTracker records its mission's Indice as
				// completed.
				if (!RewardTracker.Instance.HasCompletedMission(current.OwnerMission.Indice))
				{
					current.RegisterDistance(amountRan);
					// Points objectives receive distance plus total points, e.g. a 120 run with
					// 300 points passes 420.
					current.RegisterPoints(amountRan + RewardTracker.Instance.TotalPoints);

					// Missions with a "none" objective are excluded here; they can only be judged at
					// the end of a run in CheckForNoneObjectives.
					if (current.Completed >= current.Quantity && !current.OwnerMission.IsCompleted && !HasNoneObjective(current.OwnerMission) && MissionCompleted(current.OwnerMission))
					{
						RewardTracker.Instance.AddMissionComplete(current.OwnerMission);
						current.OwnerMission.IsCompleted = true;
						showComplete = true;
						GameUIManager.Instance.HUDPanel.MissionHandler.SetMissionIcon(current.OwnerMission.MissionID);
						GameUIManager.Instance.HUDPanel.MissionHandler.ShowMissionComplete();
					}
				}
			}
		}
	}

	public void CheckForNoneObjectives ()
	{
		bool showComplete = false;

		if (_allObjectives != null)
		{
			foreach (MissionObjective current in _allObjectives)
			{	
				// Only objectives still at 0 count here; MissionCompleted must still pass for the
				// whole mission, and IsCompleted stops a mission from completing twice.
				if (!RewardTracker.Instance.HasCompletedMission(current.OwnerMission.Indice) && current.Completed == 0 && !current.OwnerMission.IsCompleted && MissionCompleted(current.OwnerMission))
				{
					RewardTracker.Instance.AddMissionComplete(current.OwnerMission);
					current.OwnerMission.IsCompleted = true;
					showComplete = true;
					GameUIManager.Instance.HUDPanel.MissionHandler.SetMissionIcon(current.OwnerMission.MissionID);
					GameUIManager.Instance.HUDPanel.MissionHandler.ShowMissionComplete();
				}
			}
		}
	}

	public void SaveMissionStatsBeforeRun()
	{
		foreach (MissionInfo current in _currentMissions)
		{
			// The snapshot is a separate object, with the objectives copied into it before any
			// progress is made this run.
			MissionInfo missionCopy = Instantiate(current) as MissionInfo;
			
			current.CopyObjectives(ref missionCopy);
			_missionsBeforeRun.Add(missionCopy);
		}
	}

	public void ResetMissionStatsThisRun()
	{
		// _allObjectives still refers to the previous mission objects until InitTracker runs
		// again.
		_currentMissions = (MissionInfo[])_missionsBeforeRun.ToArray(typeof(MissionInfo));
	}

	public void ProcessCompletedMissionsOnRun ()
	{
		foreach (MissionInfo current in RewardTracker.Instance.MissisonsCompletedThisRun)
		{
			// Runs once for each completed entry; with no completed missions it never runs and
			// both lists stay as they are.
			RemoveCompletedMissionsFromCurrent();
		}
	}

	public void RemoveCompletedMissionsFromCurrent ()
	{
		//removes completed missions from objective list

		if (_allObjectives != null)
		{
			// Walks backwards so that RemoveAt does not shift entries not yet visited.
			for (int i = _allObjectives.Count - 1; i >= 0; --i)
			{
				MissionInfo current = ((MissionObjective)_allObjectives[i]).OwnerMission;
				if (current.IsCompleted)
				{
					_allObjectives.RemoveAt(i);
				}
			}
		}
	
		//removes completed missions from current mission list
		ArrayList keep = new ArrayList();
		foreach (MissionInfo current in _currentMissions)
		{
			if (!current.IsCompleted)
			{
				keep.Add(current);
			}
		}
		// The array can now be shorter than the slot count; drafting refills the freed Indice
		// numbers.
		_currentMissions = (MissionInfo[])keep.ToArray(typeof(MissionInfo));

	}

	void Update()
	{
		// Checks run only while GameManager reports a running game, using RewardTracker's distance
		// for this run.
		if (GameManager.Instance != null && GameManager.Instance.IsGameRunning())
		{
			CheckCurrentObjectives(RewardTracker.Instance.DistanceRan);
		}
	}

	public void TriggerHint(GameObject obj)
	{
		UIHint hint = UIHintManager.Instance.CreateHint(obj,_hintTag, false);
		// CreateHint may return no hint, in which case nothing plays.
		if (hint)
		{
			hint.Play(obj,_hintTimer, false);
		}
	}

}
