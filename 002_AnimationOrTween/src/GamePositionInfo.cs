/// <summary>
/// Where a run event (a kill or a coin) happened: meters run and the sideways x across the road,
/// with the points it gave.
/// </summary>
public class GamePositionInfo
{
	/// <summary>
	/// Road width in world units; x runs from -RoadWidth/2 (left edge) to RoadWidth/2 (right edge).
	/// </summary>
	const float RoadWidth = 10f;

	public float Meters;
	public float XOfEvent;
	public int Points;

	/// <summary>
	/// XOfEvent as a fraction of the road width, -0.5 at the left edge, 0 in the middle and 0.5 at
	/// the right edge (clamped), so score screens can place it on a road of any size.
	/// </summary>
	public float NormalizedXOfEvent()
	{
		float x = XOfEvent / RoadWidth;
		return x < -0.5f ? -0.5f : (x > 0.5f ? 0.5f : x);
	}
}
