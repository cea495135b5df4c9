/*
 * Defines a mission asset whose objectives are kept in four typed arrays (zombie, obstacle,
 * consume, generic), alongside hero, vehicle, difficulty, reward and ordering data. Progress
 * display reads only the first objective of the first non-empty array, in that order.
 * ConvertToString flattens a mission into '@'-separated segments, one per objective with
 * ';'-separated fields, followed by ten fixed fields. ParseMission rebuilds a new instance from
 * such a string, then checks it against the tracker's mission with the same ID, falling back to
 * that mission with its progress cleared. CompareMission orders missions by their round-robin
 * counter, which OnEnable zeroes.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MissionInfo : ScriptableObject
{
    /// <summary>
    /// ParseMission casts 0 up to Count - 1 to this enum and matches their names against saved
    /// text, so members must stay contiguous from zero and their names are part of the saved
    /// format.
    /// </summary>
    public enum Dificulty
    {
        Easy,
        Medium,
        Hard,

        Count //keep at the end
    }

    //exposed:
    public Dificulty _missionDificulty;
    public Dificulty MissionDificulty
    {
        get { return _missionDificulty; }
        set { _missionDificulty = value; }
    }
    /// <summary>
    /// Private and without SerializeField, so Unity does not save it with the asset; ResetMission
    /// clears it.
    /// </summary>
    private bool _isCompleted;
    public bool IsCompleted
    {
        get { return _isCompleted; }
        set { _isCompleted = value; }
    }

    //internal:
    public string _missionID;
    public string MissionID
    {
        get { return _missionID; }
        set { _missionID = value; }
    }

    //UI Stuff
    public GameObject _icon;
    public GameObject Icon
    {
        get { return _icon; }
        set { _icon = value; }
    }

    public GameObject _iconBg;
    public GameObject IconBg
    {
        get { return _iconBg; }
        set { _iconBg = value; }
    }

    /// <summary>
    /// ParseMission always assigns all four objective arrays, empty when no segment of that kind is
    /// present; the progress, copy, compare and reset methods index them without null checks.
    /// </summary>
    public ZombieMissionObjective[] _zombieObjectives;
    public ZombieMissionObjective[] ZombieObjectives
    {
        get { return _zombieObjectives; }
        set { _zombieObjectives = value; }
    }

    public ObstacleMissionObjective[] _obstacleObjectives;
    public ObstacleMissionObjective[] ObstacleObjectives
    {
        get { return _obstacleObjectives; }
        set { _obstacleObjectives = value; }
    }

    public ConsumeMissionObjective[] _consumeObjectives;
    public ConsumeMissionObjective[] ConsumeObjectives
    {
        get { return _consumeObjectives; }
        set { _consumeObjectives = value; }
    }

    public GenericMissionObjective[] _objectives;
    public GenericMissionObjective[] Objectives
    {
        get { return _objectives; }
        set { _objectives = value; }
    }

    public bool _progressive;
    public bool Progressive
    {
        get { return _progressive; }
        set { _progressive = value; }
    }

    public ContentEnums.HeroTransformationType _vehicleType = ContentEnums.HeroTransformationType.HeroTransformationBasic;
    public ContentEnums.HeroTransformationType VehicleType
    {
        get { return _vehicleType; }
        set { _vehicleType = value; }
    }

    public HeroWalletInfo.HeroType _heroType = HeroWalletInfo.HeroType.Any;
    public HeroWalletInfo.HeroType HeroType
    {
        get { return _heroType; }
        set { _heroType = value; }
    }

    public bool _isMoreMissionsSoon;
    public bool IsMoreMissionsSoon
    {
        get { return _isMoreMissionsSoon; }
        set { _isMoreMissionsSoon = value; }
    }

    public int _xp = 0;
    public int Xp
    {
        get { return _xp; }
        set { _xp = value; }
    }

    /// <summary>
    /// Set the position where this mission should be in _activeMissions array,
    /// not the position in _allMission array, so DataBaseMissions can't be used here
    /// </summary>
    public int _indice = 0;
    public int Indice
    {
        get { return _indice; }
        set { _indice = value; }
    }

    public int _skipCost;
    public int SkipCost
    {
        get { return _skipCost; }
        set { _skipCost = value; }
    }

    public string _description;
    public string Description
    {
        // A database mission holds a key, a parsed one the text its setter localized.
        get { return LocaleManager.GetString(_description); }
        set { _description = LocaleManager.GetString(value); }
    }

    /// <summary>
    /// Keep at 0, it's used for round robin ordering
    /// </summary>
    private int _roundRobinCounter = 0;
    public int RoundRobinCounter
    {
        get { return _roundRobinCounter; }
        set { _roundRobinCounter = value; }
    }
		
    /*
     * METHODS
     */
	
    void OnEnable()
    {
        // Unity calls OnEnable when the asset is created or loaded, so ordering by CompareMission
        // starts again from zero each time.
        _roundRobinCounter = 0;
    }

    /// <summary>
    /// Shows Completed/Quantity for the first objective of the first non-empty array, checked
    /// zombie, obstacle, consume, then generic; for example 3 of 10 kills gives "3/10". Objectives
    /// of the KillNoZombie or DestroyNoObstacle kind, and a mission with no objectives, give an
    /// empty string.
    /// </summary>
    public string GetProgressString()
    {
        if (_zombieObjectives.Length > 0)
        {
            if (_zombieObjectives[0].Type == MissionObjective.ObjectiveType.KillNoZombie)
            {
                return string.Empty;
            }

            return _zombieObjectives[0].Completed.ToString() + "/" + _zombieObjectives[0].Quantity.ToString();
        }
        else if (_obstacleObjectives.Length > 0)
        {
            if (_obstacleObjectives[0].Type == MissionObjective.ObjectiveType.DestroyNoObstacle)
            {
                return string.Empty;
            }

            return _obstacleObjectives[0].Completed.ToString() + "/" + _obstacleObjectives[0].Quantity.ToString();
        }
        else if (_consumeObjectives.Length > 0)
        {
            return _consumeObjectives[0].Completed.ToString() + "/" + _consumeObjectives[0].Quantity.ToString();
        }
        else if (_objectives.Length > 0)
        {
            if (_objectives[0].Type == MissionObjective.ObjectiveType.KillNoZombie || _objectives[0].Type == MissionObjective.ObjectiveType.DestroyNoObstacle)
            {
                return string.Empty;
            }
            
            return _objectives[0].Completed.ToString() + "/" + _objectives[0].Quantity.ToString();
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Uses the same first-objective order as GetProgressString. Completed is cast to float before
    /// dividing, so 3 of 10 gives 0.3 instead of integer 0. A Quantity of 0 yields Infinity, or NaN
    /// when Completed is also 0, and a mission with no objectives gives 0.
    /// </summary>
    public float GetProgressRatio()
    {
        if (_zombieObjectives.Length > 0)
        {
            return (float)_zombieObjectives[0].Completed / _zombieObjectives[0].Quantity;
        }
        else if (_obstacleObjectives.Length > 0)
        {
            return (float)_obstacleObjectives[0].Completed / _obstacleObjectives[0].Quantity;
        }
        else if (_consumeObjectives.Length > 0)
        {
            return (float)_consumeObjectives[0].Completed / _consumeObjectives[0].Quantity;
        }
        else if (_objectives.Length > 0)
        {
            return (float)_objectives[0].Completed / _objectives[0].Quantity;
        }
        else
        {
            return 0.0f;
        }
    }

    /// <summary>
    /// Mission mumbers (Quantity) are not copied, only Completed 
    /// </summary>
    /// <param name="missionToCopy"></param>
    public void CopyObjectives(ref MissionInfo missionToCopy)
    {
        // The loops run over this mission's lengths and write into missionToCopy at the same
        // indices, so the target must have at least as many entries in every array or an
        // IndexOutOfRangeException is thrown; objectives are matched by position, not by type.
        for (int i = 0; i < _zombieObjectives.Length; i++)
            missionToCopy.ZombieObjectives[i].Completed = _zombieObjectives[i].Completed;

        for (int i = 0; i < _obstacleObjectives.Length; i++)
            missionToCopy.ObstacleObjectives[i].Completed = _obstacleObjectives[i].Completed;

        for (int i = 0; i < _consumeObjectives.Length; i++)
            missionToCopy.ConsumeObjectives[i].Completed = _consumeObjectives[i].Completed;

        for (int i = 0; i < _objectives.Length; i++)
            missionToCopy.Objectives[i].Completed = _objectives[i].Completed;
    }

    /// <summary>
    /// Compares objective counts and quantities, plus zombie types and generic objective types
    /// </summary>
    /// <param name="missionToTest"></param>
    /// <returns></returns>
    public bool EqualObjectives(MissionInfo missionToTest)
    {
        // All four array lengths must match before any element is checked; elements are then
        // compared by position, so the same objectives in another order count as different, and
        // Completed is never compared.
        if (missionToTest.ZombieObjectives.Length == _zombieObjectives.Length &&
            missionToTest.ObstacleObjectives.Length == _obstacleObjectives.Length &&
            missionToTest.ConsumeObjectives.Length == _consumeObjectives.Length &&
            missionToTest.Objectives.Length == _objectives.Length)
        {
            for (int i = 0; i < _zombieObjectives.Length; i++)
            {
                if (_zombieObjectives[i].ZombieType !=
                    missionToTest.ZombieObjectives[i].ZombieType ||
                    _zombieObjectives[i].Quantity !=
                    missionToTest.ZombieObjectives[i].Quantity)
                {
                    return false;
                }
            }

            for (int i = 0; i < _obstacleObjectives.Length; i++)
            {
                if (
                    _obstacleObjectives[i].Quantity !=
                    missionToTest.ObstacleObjectives[i].Quantity)
                {
                    return false;
                }
            }

            for (int i = 0; i < _consumeObjectives.Length; i++)
            {
                if (
                    _consumeObjectives[i].Quantity !=
                    missionToTest.ConsumeObjectives[i].Quantity)
                {
                    return false;
                }
            }

            for (int i = 0; i < _objectives.Length; i++)
            {
                if (_objectives[i].Type !=
                    missionToTest.Objectives[i].Type ||
                    _objectives[i].Quantity !=
                    missionToTest.Objectives[i].Quantity)
                {
                    return false;
                }
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Each objective becomes Type;[ZombieType;]Quantity;Completed;@ with ZombieType only for
    /// zombie objectives, and enums are written by name. The raw _description is written, not the
    /// value of the Description getter.
    /// </summary>
    public string ConvertToString()
    {
        string stringFormatedMission = string.Empty;
        foreach (ZombieMissionObjective mObjective in _zombieObjectives)
        {
            stringFormatedMission += mObjective.Type + ";";
            stringFormatedMission += mObjective.ZombieType + ";";
            stringFormatedMission += mObjective.Quantity.ToString() + ";";
            stringFormatedMission += mObjective.Completed.ToString() + ";";
            stringFormatedMission += "@";
        }

        foreach (ObstacleMissionObjective mObjective in _obstacleObjectives)
        {
            stringFormatedMission += mObjective.Type + ";";
            stringFormatedMission += mObjective.Quantity.ToString() + ";";
            stringFormatedMission += mObjective.Completed.ToString() + ";";
            stringFormatedMission += "@";
        }

        foreach (ConsumeMissionObjective mObjective in _consumeObjectives)
        {
            stringFormatedMission += mObjective.Type + ";";
            stringFormatedMission += mObjective.Quantity.ToString() + ";";
            stringFormatedMission += mObjective.Completed.ToString() + ";";
            stringFormatedMission += "@";
        }

        foreach (GenericMissionObjective mObjective in _objectives)
        {
            stringFormatedMission += mObjective.Type + ";";
            stringFormatedMission += mObjective.Quantity.ToString() + ";";
            stringFormatedMission += mObjective.Completed.ToString() + ";";
            stringFormatedMission += "@";
        }

        // The ten trailing fields must stay in the order ParseMission reads them, from Length - 10
        // (hero type) to Length - 1 (XP); inserting one shifts every later read.
        stringFormatedMission += _heroType.ToString() + "@";
        stringFormatedMission += _missionID + "@";
        stringFormatedMission += _isMoreMissionsSoon.ToString() + "@";
        stringFormatedMission += _missionDificulty.ToString() + "@";
        stringFormatedMission += _indice.ToString() + "@";
        stringFormatedMission += _description + "@";
        stringFormatedMission += _skipCost.ToString() + "@";
        stringFormatedMission += _progressive.ToString() + "@";
        stringFormatedMission += _vehicleType.ToString() + "@";
        // XP ends the string with no '@', so splitting yields exactly one segment per objective
        // plus ten.
        stringFormatedMission += _xp.ToString();

        return stringFormatedMission;
    }

    public static MissionInfo ParseMission(string stringMission)
    {
        // For a mission with one zombie objective the split gives 11 segments: the objective at
        // index 0 and the ten fixed fields at 1 to 10, so hero type is at Length - 10 = 1 and XP
        // at Length - 1 = 10.
        string[] mInfo = stringMission.Split('@');
        // ScriptableObject types are created through CreateInstance; the ArrayLists collect
        // objectives of each kind in saved order until they become typed arrays.
        MissionInfo auxMission = (MissionInfo)ScriptableObject.CreateInstance(typeof(MissionInfo));
        ArrayList auxZombie = new ArrayList();
        ArrayList auxObs = new ArrayList();
        ArrayList auxConsume = new ArrayList();
        ArrayList auxGeneric = new ArrayList();

        foreach (string missionInfo in mInfo)
        {
            string[] auxMInfo = missionInfo.Split(';');
            // A segment that splits into one piece, such as a trailing field with no ';', is
            // skipped. An objective segment ends with ';', so "KillZombies;<zombie type>;10;3;"
            // splits into five pieces with an empty last one.
            if (auxMInfo.Length > 1)
            {
                // iCurr points at the field after the type name; zombie objectives advance it past
                // their zombie type, so Quantity and Completed are read at 2 and 3 for them and at
                // 1 and 2 for the rest.
                int iCurr = 1;
                MissionObjective mObjective = null;

                string auxZombieType = Enum.GetName(typeof(MissionObjective.ObjectiveType),
                    MissionObjective.ObjectiveType.KillZombies);
                string auxObsType = Enum.GetName(typeof(MissionObjective.ObjectiveType),
                    MissionObjective.ObjectiveType.DestroyObstacle);
                string auxConsumeType = Enum.GetName(typeof(MissionObjective.ObjectiveType),
                    MissionObjective.ObjectiveType.UseConsumable);
                string auxKillNoZombie = Enum.GetName(typeof(MissionObjective.ObjectiveType),
                    MissionObjective.ObjectiveType.KillNoZombie);
                string auxDestroyNoObs = Enum.GetName(typeof(MissionObjective.ObjectiveType),
                    MissionObjective.ObjectiveType.DestroyNoObstacle);
                
                // The type name picks the array: KillZombies and KillNoZombie become zombie
                // objectives, DestroyObstacle and DestroyNoObstacle obstacle objectives,
                // UseConsumable a consume objective, and any other name a generic one.
                if (auxMInfo[0] == auxZombieType || auxMInfo[0] == auxKillNoZombie)
                {
                    ZombieMissionObjective auxZMission = new ZombieMissionObjective();
                    auxZombie.Add(auxZMission);

                    // Enum.Parse throws if the text is not a ZombieBehaviorType member, which
                    // aborts the whole parse.
                    auxZMission.ZombieType = (ContentEnums.ZombieBehaviorType)(Enum.Parse(
                        typeof(ContentEnums.ZombieBehaviorType), auxMInfo[iCurr]));
                    iCurr++;

                    mObjective = auxZMission;
                }
                else if (auxMInfo[0] == auxObsType || auxMInfo[0] == auxDestroyNoObs)
                {
                    ObstacleMissionObjective auxObsMission = new ObstacleMissionObjective();
                    auxObs.Add(auxObsMission);

                    mObjective = auxObsMission;
                }
                else if (auxMInfo[0] == auxConsumeType)
                {
                    ConsumeMissionObjective auxConMission = new ConsumeMissionObjective();
                    auxConsume.Add(auxConMission);

                    mObjective = auxConMission;
                }
                else
                {
                    GenericMissionObjective auxGenMission = new GenericMissionObjective();
                    auxGeneric.Add(auxGenMission);

                    mObjective = auxGenMission;
                }
                // Parsed for every kind; an unknown type name reaches the generic branch and then
                // makes Enum.Parse throw here.
                mObjective.Type = (MissionObjective.ObjectiveType)Enum.Parse(
                    typeof(MissionObjective.ObjectiveType), auxMInfo[0]);

                // A field beyond the last piece leaves Quantity or Completed at 0, but a piece
                // that is present and not a number, including an empty one, makes int.Parse throw.
                if (iCurr < auxMInfo.Length)
                    mObjective.Quantity = int.Parse(auxMInfo[iCurr]);
                iCurr++;

                if (iCurr < auxMInfo.Length)
                    mObjective.Completed = int.Parse(auxMInfo[iCurr]);
                iCurr++;
            }
        }

        // ToArray with the element type yields typed arrays, empty when a kind has no segments.
        auxMission.ZombieObjectives = (ZombieMissionObjective[])auxZombie.ToArray(typeof(ZombieMissionObjective));
        auxMission.ObstacleObjectives = (ObstacleMissionObjective[])auxObs.ToArray(typeof(ObstacleMissionObjective));
        auxMission.ConsumeObjectives = (ConsumeMissionObjective[])auxConsume.ToArray(typeof(ConsumeMissionObjective));
        auxMission.Objectives = (GenericMissionObjective[])auxGeneric.ToArray(typeof(GenericMissionObjective));

        // Each trailing field is read counted from the end, and only when the split has more
        // segments than that offset. The hero type is found by comparing names with each value
        // below Count; no match leaves the default Any.
        if (mInfo.Length - 10 > 0)
        {
            for (int i = 0; i < (int)HeroWalletInfo.HeroType.Count; i++)
            {
                if (((HeroWalletInfo.HeroType)i).ToString().Equals(mInfo[mInfo.Length - 10]))
                {
                    auxMission.HeroType = ((HeroWalletInfo.HeroType)i);
                }
            }
        }

        if (mInfo.Length - 9 > 0)
            auxMission.MissionID = mInfo[mInfo.Length - 9];

        // TryParse writes straight into the fields, bypassing the setters, and stores false or 0
        // when the text does not parse.
        if (mInfo.Length - 8 > 0)
            bool.TryParse(mInfo[mInfo.Length - 8], out auxMission._isMoreMissionsSoon);
            
        // No match among the values below Count leaves the field at its default, Easy.
        if (mInfo.Length - 7 > 0)
            for (int i = 0; i < (int)Dificulty.Count; i++)
        {
                if (((Dificulty)i).ToString().Equals(mInfo[mInfo.Length - 7]))
            {
                    auxMission.MissionDificulty = ((Dificulty)i);
            }
        }

        if (mInfo.Length - 6 > 0)
            int.TryParse(mInfo[mInfo.Length - 6], out auxMission._indice);

        // Goes through the setter, so the stored text is the LocaleManager result for the saved
        // value rather than the saved value itself.
        if (mInfo.Length - 5 > 0)
            auxMission.Description = mInfo[mInfo.Length - 5];

        if (mInfo.Length - 4 > 0)
            int.TryParse(mInfo[mInfo.Length - 4], out auxMission._skipCost);

        // Only the exact text "True", which bool.ToString writes, sets the flag; anything else
        // gives false.
        if (mInfo.Length - 3 > 0)
            auxMission.Progressive = mInfo[mInfo.Length - 3] == "True" ? true : false;

        if (mInfo.Length - 2 > 0)
        {
            // No match among the tried values leaves the default HeroTransformationBasic.
            for (int i = 0; i <= 6; i++)
            {
                if (((ContentEnums.HeroTransformationType)i).ToString().Equals(mInfo[mInfo.Length - 2]))
                {
                    auxMission.VehicleType = ((ContentEnums.HeroTransformationType)i);
                }
            }
        }

        if (mInfo.Length - 1 > 0)
            int.TryParse(mInfo[mInfo.Length - 1], out auxMission._xp);

    // Check the consistency of the mission.
        MissionInfo dataMission = MissionTracker.Instance.FindMissionById(auxMission.MissionID);
        // The parsed mission is returned only if it agrees with the tracker's mission of the same
        // ID; a null lookup result also fails the check.
        if (CheckMissionConsistency(auxMission, dataMission))
        {
            return auxMission;
        }
        else
        {
            // There's something wrong, reset the user mission and use the database one
            // But keep the indice
            if (dataMission != null)
            {
                // The tracker's mission is returned in place of the parsed one: it takes the
                // parsed Indice so it keeps the saved position, and its progress is cleared, so
                // the saved progress is dropped.
                dataMission.Indice = auxMission.Indice;
                dataMission.ResetMission();
                return dataMission;
            }

            // Reached only when no mission with this ID is found; callers must handle a null
            // result.
            Debug.Log("not consistent");
            return null;
        }
    }

    /// <summary>
    /// Zeroes Completed on every objective in all four arrays and clears the completion flag;
    /// quantities, types and other settings stay, and the arrays must be non-null.
    /// </summary>
    public void ResetMission()
    {
        foreach (MissionObjective mObjective in Objectives)
        {
            mObjective.Completed = 0;
        }

        foreach (MissionObjective mObjective in ZombieObjectives)
        {
            mObjective.Completed = 0;
        }

        foreach (MissionObjective mObjective in ObstacleObjectives)
        {
            mObjective.Completed = 0;
        }

        foreach (MissionObjective mObjective in ConsumeObjectives)
        {
            mObjective.Completed = 0;
        }

        _isCompleted = false;
    }

    /// <summary>
    /// Compares hero type, vehicle type, progressive flag, description and, by position, the types
    /// and quantities of zombie, obstacle and generic objectives, plus zombie type; consume
    /// objectives and Completed counts are not compared. A mismatch is remembered while the
    /// remaining checks still run.
    /// </summary>
    public static bool CheckMissionConsistency(MissionInfo missionToCheck, MissionInfo databaseMission)
    {
        bool ret = true;

        // A null on either side counts as inconsistent, which is how ParseMission reaches its
        // fallback when the ID is unknown.
        if (missionToCheck == null || databaseMission == null)
        {
            return false;
        }

        if (missionToCheck.HeroType != databaseMission.HeroType)
        {
            ret = false;
        }
        if (missionToCheck.VehicleType != databaseMission.VehicleType)
        {
            ret = false;
        }
        if (missionToCheck.Progressive != databaseMission.Progressive)
        {
            ret = false;
        }
        if (!missionToCheck.Description.Equals(LocaleManager.GetString(databaseMission.Description)))
        {
            ret = false;
        }

        // The loops run over the database counts: a parsed mission with fewer entries fails, while
        // entries beyond the database count are not examined.
        for (int i = 0; i < databaseMission.ZombieObjectives.Length; i++)
        {
            if (i >= missionToCheck.ZombieObjectives.Length)
            {
                ret = false;
            }
            else if (missionToCheck.ZombieObjectives[i].Type != databaseMission.ZombieObjectives[i].Type ||
                missionToCheck.ZombieObjectives[i].ZombieType != databaseMission.ZombieObjectives[i].ZombieType ||
                missionToCheck.ZombieObjectives[i].Quantity != databaseMission.ZombieObjectives[i].Quantity)
            {
                ret = false;
            }
        }

        for (int i = 0; i < databaseMission.ObstacleObjectives.Length; i++)
        {
            if (i >= missionToCheck.ObstacleObjectives.Length)
            {
                ret = false;
            }
            else if (missionToCheck.ObstacleObjectives[i].Type != databaseMission.ObstacleObjectives[i].Type ||
                missionToCheck.ObstacleObjectives[i].Quantity != databaseMission.ObstacleObjectives[i].Quantity)
            {
                ret = false;
            }
        }

        for (int i = 0; i < databaseMission.Objectives.Length; i++)
        {
            if (i >= missionToCheck.Objectives.Length)
            {
                ret = false;
            }
            else if (missionToCheck.Objectives[i].Type != databaseMission.Objectives[i].Type ||
                missionToCheck.Objectives[i].Quantity != databaseMission.Objectives[i].Quantity)
            {
                ret = false;
            }
        }

        return ret;
    }

    /// <summary>
    /// Fits the Comparison&lt;MissionInfo&gt; shape used by List.Sort: null sorts before any
    /// mission, otherwise the lower RoundRobinCounter comes first; counters 2 and 5 give a negative
    /// result, so x precedes y.
    /// </summary>
    public static int CompareMission(MissionInfo x, MissionInfo y)
    {
        if (x == null)
        {
            if (y == null)
                return 0;
            else
                return -1;
        }
        else
        {
            if (y == null)
                return 1;
        }

        return x.RoundRobinCounter.CompareTo(y.RoundRobinCounter);
    }
}
