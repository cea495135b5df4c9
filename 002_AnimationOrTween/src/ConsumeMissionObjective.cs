using UnityEngine;
using System;

/// <summary>
/// Counts uses of one boost type, capped at the quantity.
/// </summary>
[Serializable]
public class ConsumeMissionObjective : MissionObjective
{
    public BoostWalletInfo.BoostType _consumableType;
    public BoostWalletInfo.BoostType ConsumableType { get { return _consumableType;} }

    public override bool RegisterKill(ContentEnums.ZombieBehaviorType type) {
        return false;
    }

    public override bool RegisterObjectDestruction(GameObject instanceOfObstacle) {
        return false;
    }

    public override void RegisterDistance(float distance) {
        // Currently does not generate callbacks
    }

    public override bool RegisterCollection(int val) {
        return false;
    }

    public override void RegisterPoints(float points) {
    }

    public override void RegisterFriendPass () {
    }

    public override void RegisterConsumableUsed(BoostWalletInfo.BoostType consumableUsed) {
        // The base mission is looked up once by the owner's ID and cached.
        if (_baseMission == null)
        {
            _baseMission = MissionTracker.Instance.FindMissionById(_ownerMission.MissionID);
        }

        // The saved form keeps no boost type, so it is read from this objective's place in the base
        // mission. Do not go over the requested quantity.
        if( MissionObjective.ObjectiveType.UseConsumable == _type && _baseMission.ConsumeObjectives[Array.IndexOf(_ownerMission.ConsumeObjectives, this)].ConsumableType == consumableUsed) {
            if (this.Completed < this.Quantity) {
                this.Completed += 1;
            } else {
                this.Completed = this.Quantity;
            }
        }
    }
}
