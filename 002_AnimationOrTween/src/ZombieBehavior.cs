using UnityEngine;

/// <summary>
/// Base of the zombie movement behaviours (one per ContentEnums.ZombieBehaviorType). The zombie's
/// walk state starts it when the zombie is spawned and moves it every unpaused frame. It walks the
/// zombie on its road block at a heading in degrees: 0 is straight at the hero (-z), positive
/// turns to +x; the road's spawn limits keep it on the road.
/// </summary>
public abstract class ZombieBehavior : MonoBehaviour
{
	protected float _heading;
	protected float _timer;

	public virtual void StartMoving()
	{
		_heading = 0f;
		_timer = 0f;
	}

	public abstract void Move(float deltaTime);

	protected void Walk(float speed, float deltaTime)
	{
		float angle = _heading * Mathf.Deg2Rad;
		Vector3 position = transform.localPosition + new Vector3(Mathf.Sin(angle), 0f, -Mathf.Cos(angle)) * speed * deltaTime;
		position.x = Mathf.Clamp(position.x, SceneBlockManager.Instance.GetMinSpawnPosition(), SceneBlockManager.Instance.GetMaxSpawnPosition());
		transform.localPosition = position;
		transform.localRotation = Quaternion.Euler(0f, 180f - _heading, 0f);
	}

	/// <summary>
	/// Moves the heading from one angle to another over time seconds, elapsed seconds into the turn.
	/// </summary>
	protected void Turn(float from, float to, float elapsed, float time)
	{
		_heading = time > 0f ? Mathf.Lerp(from, to, elapsed / time) : to;
	}
}
