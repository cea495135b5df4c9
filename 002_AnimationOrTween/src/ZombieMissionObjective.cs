/*
 * Mission objective that counts zombie kills and ignores obstacle, distance, collection, points,
 * friend and consumable events. A kill counts when the mission's vehicle and hero filters match
 * and the zombie type matches or the objective accepts Any.
 */
using UnityEngine;
using static ContentEnums;

[System.Serializable]
public class ZombieMissionObjective : MissionObjective 
{
	public ContentEnums.ZombieBehaviorType _zombieType;

	public ContentEnums.ZombieBehaviorType ZombieType 
	{
		get { return _zombieType; }
		set { _zombieType = value; }
	}

	public override bool RegisterKill (ZombieBehaviorType type)
	{
		bool returnVal = false;

		var vehicle = GameManager.Instance.Hero.CurrentVehicle.Type;
		var hero = (HeroWalletInfo.HeroType)PlayerSaveUtil.Instance.SelectedHero;

		if (_ownerMission.VehicleType == HeroTransformationType.HeroTransformationAny || vehicle == _ownerMission.VehicleType)
		{
			if (_ownerMission.HeroType == HeroWalletInfo.HeroType.Any || hero == _ownerMission.HeroType)
			{
				if (type == _zombieType || _zombieType == ContentEnums.ZombieBehaviorType.Any)
				{
					// No-kill objectives keep counting past Quantity, so MissionTracker sees any
					// kill as a failure. Others cap at Quantity: with Quantity 5 and Completed 5,
					// a matching kill leaves 5 and returns false.
					if (Completed < Quantity || _type == ObjectiveType.KillNoZombie)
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


	public override bool RegisterObjectDestruction (GameObject instanceOfObstacle)
	{
		return false; 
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
