/*
 * Base class for one mission goal: its kind, target Quantity and progress count Completed, plus
 * links to MissionInfo objects. Subclasses implement the abstract Register methods, one for each
 * kind of event. Completed is protected, so Unity does not serialize it;
 * MissionInfo.ConvertToString and ParseMission carry it as text.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class MissionObjective
{
    //internal:
    protected MissionInfo _baseMission;
    public MissionInfo BaseMission
    {
        get { return _baseMission; }
        set { _baseMission = value; }
    }
    protected MissionInfo _ownerMission;
    public MissionInfo OwnerMission
    {
        get { return _ownerMission; }
        set { _ownerMission = value; }
    }

    //exposed:
    public ObjectiveType _type;
    public ObjectiveType Type
    {
        get { return _type; }
        set { _type = value; }
    }

    public int _quantity;
    public int Quantity
    {
        get { return _quantity; }
        set { _quantity = value; }
    }
    protected int _completed;
    public int Completed
    {
        get { return _completed; }
        set { _completed = value; }
    }
		
    /*
     * METHODS
     */
	
    public abstract bool RegisterKill(ContentEnums.ZombieBehaviorType type);

    public abstract bool RegisterCollection(int val);

    public abstract bool RegisterObjectDestruction(GameObject instanceOfObstacle);

    public abstract void RegisterDistance(float distance);

    public abstract void RegisterPoints(float points);

    public abstract void RegisterFriendPass();

    public abstract void RegisterConsumableUsed(BoostWalletInfo.BoostType consumableUsed);
    
    /*
     * Types of mission objectives
     */
    public enum ObjectiveType
    {
        /// <summary>
        /// MissionInfo saves these values by name and ParseMission matches the names to choose an
        /// objective array, so renaming a member breaks saved strings.
        /// </summary>
        KillZombies = 0,
        DestroyObstacle,
        RunMiles,
        Collect,
        KillNoZombie,
        DestroyNoObstacle,
        DestroyAnyObstacle,
        ScorePoints,
        PassFriend,
        UseConsumable
    }
}
