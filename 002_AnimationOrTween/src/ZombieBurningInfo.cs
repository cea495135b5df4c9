/// <summary>
/// Burning zombie settings: a warning of WarningTime seconds, then a run at RunSpeed.
/// </summary>
[System.Serializable]
public class ZombieBurningInfo
{
	public float RunSpeed;
	public float WarningTime;
}
