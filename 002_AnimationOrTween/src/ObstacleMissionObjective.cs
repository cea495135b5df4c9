/*
 * Mission objective that counts obstacle destructions and ignores every other event. A destruction
 * counts only when the mission's vehicle and hero filters match and the objective either accepts
 * any obstacle or the object's name matches the configured obstacle.
 */
using UnityEngine;
using static ContentEnums;

[System.Serializable]
public class ObstacleMissionObjective : MissionObjective 
{
	public GameObject _obstacleOfMission;

	public GameObject ObstacleOfMission
	{
		get { return _obstacleOfMission; }
	}

	public override bool RegisterKill (ZombieBehaviorType type)
	{
		return false;
	}

	public override bool RegisterObjectDestruction (GameObject instanceOfObstacle)
	{
		bool returnVal = false;

		// _baseMission is looked up by ID once and cached; it supplies the configured obstacle,
		// because the owner mission can be a runtime copy.
		if(_baseMission == null)
			_baseMission = MissionTracker.Instance.FindMissionById(_ownerMission.MissionID);

		var vehicle = GameManager.Instance.Hero.CurrentVehicle.Type;
		var hero = (HeroWalletInfo.HeroType)PlayerSaveUtil.Instance.SelectedHero;

		if (_ownerMission.VehicleType == HeroTransformationType.HeroTransformationAny || vehicle == _ownerMission.VehicleType)
		{
			if (_ownerMission.HeroType == HeroWalletInfo.HeroType.Any || hero == _ownerMission.HeroType)
			{
				// Matches by GameObject name against the obstacle objective at this objective's
				// place in the shared mission.
				if (_type == ObjectiveType.DestroyAnyObstacle || instanceOfObstacle.name.Equals(_baseMission.ObstacleObjectives[System.Array.IndexOf(_ownerMission.ObstacleObjectives, this)].ObstacleOfMission.name))
				{
					// No-destroy objectives keep counting past Quantity, so every hit is recorded.
					// Others stop at Quantity: with Quantity 3 and Completed 3, a match leaves the
					// count at 3 and returns false.
					if (Completed < Quantity || _type == ObjectiveType.DestroyNoObstacle)
					{
						returnVal = true;
						Completed++;
					}
					else
					{
						Completed = Quantity;
					}
				}
			}
		}
		return returnVal;
	}

	public override void RegisterDistance (float distance)
	{

	}

	public override bool RegisterCollection (int val)
	{
		return false;
	}

	public override void RegisterPoints (float points)
	{

	}

	public override void RegisterFriendPass ()
	{

	}
	
	public override void RegisterConsumableUsed (BoostWalletInfo.BoostType consumableUsed)
	{

	}
}
