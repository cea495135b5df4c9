using UnityEngine;

/// <summary>
/// Band zombie: follows a list of moves copied from the level element, optionally looping them.
/// </summary>
public class ZombieBandBehavior : MonoBehaviour
{
	/// <summary>
	/// One step of a band's walk: head at Angle degrees, at Speed units per second, for Duration
	/// seconds.
	/// </summary>
	[System.Serializable]
	public class BandMove
	{
		public float Angle;
		public float Speed;
		public float Duration;

		public void Copy(BandMove other)
		{
			Angle = other.Angle;
			Speed = other.Speed;
			Duration = other.Duration;
		}
	}

	public BandMove[] _bandMoves;
	public bool _loopMoves;

	public BandMove[] BandMoves { get { return _bandMoves; } set { _bandMoves = value; } }
	public bool LoopMoves { get { return _loopMoves; } set { _loopMoves = value; } }
}
