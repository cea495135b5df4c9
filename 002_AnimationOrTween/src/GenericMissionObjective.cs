/*
 * Advances collection, distance, score and friend-pass mission objectives, and caps Completed at
 * Quantity. Collection, distance and score progress count only while the current vehicle and the
 * selected hero match the owning mission's filters, where an "Any" value matches all. Distance and
 * points arrive as running totals, so their progress is the change since the previous call. Whole
 * units of that change move into Completed and the fraction is carried to the next call.
 */
using UnityEngine;
using System;

[Serializable]
public class GenericMissionObjective : MissionObjective
{
    // float mission objectives
    float _lastFloatObjectiveRegistered = 0.0f;
    /// <summary>
    /// Fraction of a unit not yet moved into Completed, kept between calls.
    /// </summary>
    float _delta = 0.0f;

    public override bool RegisterKill(ContentEnums.ZombieBehaviorType type) {
        return false;
    }

    public override bool RegisterObjectDestruction(GameObject instanceOfObstacle) {
        return false;
    }

    public override void RegisterDistance(float distance) {
        RegisterFloatProgress ( distance, MissionObjective.ObjectiveType.RunMiles);
    }

    public override bool RegisterCollection(int val) {
        bool result = false;

        ContentEnums.HeroTransformationType heroType = GameManager.Instance.Hero.CurrentVehicle.Type;
        HeroWalletInfo.HeroType whichHero = (HeroWalletInfo.HeroType)PlayerSaveUtil.Instance.SelectedHero;

        if ((_ownerMission.VehicleType == ContentEnums.HeroTransformationType.HeroTransformationAny || heroType == _ownerMission.VehicleType) 
            && (_ownerMission.HeroType == HeroWalletInfo.HeroType.Any || whichHero == _ownerMission.HeroType)) {
            if (_type == MissionObjective.ObjectiveType.Collect) {
                if(this.Completed < this.Quantity) {
                    result = true;
                    // Adding val can pass Quantity: with Quantity 10, Completed 9 and val 5,
                    // Completed becomes 14. Only a later call, finding it above Quantity, clamps
                    // it to 10, and that call returns false.
                    this.Completed += val;
                } else if (this.Completed > this.Quantity) { //DEVNOTE: should be impossible, but since we got a live score...
                    this.Completed = this.Quantity;
                }
            }
        }

        return result;
    }

    public override void RegisterPoints(float points) {
        RegisterFloatProgress(points, MissionObjective.ObjectiveType.ScorePoints);
    }

    /// <summary>
    /// val is a running total, as the distance and points callers pass it. Example: a last total of
    /// 10.4 and val 11.1 add 0.7 to a carried 0.5, giving 1.2, so Completed gains 1 and 0.2 is
    /// kept.
    /// </summary>
    private void RegisterFloatProgress(float val, MissionObjective.ObjectiveType objectiveType) {
        ContentEnums.HeroTransformationType heroType = GameManager.Instance.Hero.CurrentVehicle.Type;
        HeroWalletInfo.HeroType whichHero = (HeroWalletInfo.HeroType)PlayerSaveUtil.Instance.SelectedHero;

        if ((_ownerMission.VehicleType == ContentEnums.HeroTransformationType.HeroTransformationAny || heroType == _ownerMission.VehicleType) 
            && (_ownerMission.HeroType == HeroWalletInfo.HeroType.Any || whichHero == _ownerMission.HeroType)) {
            if (_type == objectiveType) {
                if (this.Completed < this.Quantity) {
                    // if val is not great enough to pass a round-off error, it will be lost without making any 
                    // progress if we don't adjust it here
                    if (val - _lastFloatObjectiveRegistered < 0.0f) {
                        // A total smaller than the last one is taken as a fresh count from zero,
                        // so all of val counts.
                        _lastFloatObjectiveRegistered = 0.0f;
                    }
                    _delta += val - _lastFloatObjectiveRegistered;
                    if (_delta >= 1.0f) {
                        this.Completed += (int) _delta;
                        _delta -= (int) _delta;
                    }
                }

                if (this.Completed > this.Quantity) { //DEVNOTE: should be impossible, but since we got a live score...
                    this.Completed = this.Quantity;
                }

                // accumulate progress using floats
                _lastFloatObjectiveRegistered = val;
            }
        }
    }

    public override void RegisterFriendPass() {
        if (_type == MissionObjective.ObjectiveType.PassFriend) {
            // Each pass adds one until Quantity is reached; no vehicle or hero filter applies
            // here.
            if (this.Completed < this.Quantity) {
                this.Completed += 1;
            }

            if (this.Completed > this.Quantity) {
                this.Completed = this.Quantity;
            }
        }
    }

    // Consume Objective
    public override void RegisterConsumableUsed(BoostWalletInfo.BoostType consumableUsed) {
    }
}
