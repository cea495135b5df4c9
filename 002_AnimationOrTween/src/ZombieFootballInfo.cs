/// <summary>
/// Football zombie settings: it waits StartThinkTime, turns to StartingAngle (degrees) in
/// TurnTime seconds and then runs at WalkSpeed.
/// </summary>
[System.Serializable]
public class ZombieFootballInfo
{
	public float StartThinkTime;
	public float StartingAngle;
	public float TurnTime;
	public float WalkSpeed;
}
