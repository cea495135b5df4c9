/// <summary>
/// Wanderer zombie settings: it thinks, turns within a rotation range and walks for a random
/// time at a random speed. Times in seconds, angles in degrees.
/// </summary>
[System.Serializable]
public class ZombieWandererInfo
{
	public float ThinkTime;
	public float StartingAngleVariation;
	public float TurnTime;
	public float MinRotationAngle;
	public float MaxRotationAngle;
	public float MinWalkSpeed;
	public float MaxWalkSpeed;
	public float MinWalkDuration;
	public float MaxWalkDuration;
}
