using UnityEngine;

/// <summary>
/// Band zombie: follows a list of moves copied from the level element, optionally looping them;
/// after the last move it stands.
/// </summary>
public class ZombieBandBehavior : ZombieBehavior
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

	int _move;

	public override void StartMoving()
	{
		base.StartMoving();
		_move = 0;
	}

	public override void Move(float deltaTime)
	{
		if (_move >= _bandMoves.Length)
		{
			return;
		}

		BandMove move = _bandMoves[_move];
		_heading = move.Angle;
		Walk(move.Speed, deltaTime);

		_timer += deltaTime;
		if (_timer >= move.Duration)
		{
			_timer = 0f;
			_move++;
			if (_loopMoves && _move >= _bandMoves.Length)
			{
				_move = 0;
			}
		}
	}
}
