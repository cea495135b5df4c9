using UnityEngine;

/// <summary>
/// The Gold Digger in its run: a breakable object whose death ends the session in victory.
/// </summary>
public class GoldDiggerTarget : MonoBehaviour
{
	// Start, as the manager's Instance is only set at the end of its Awake. Reset fills the hit
	// points, as the spawners do for their objects.
	void Start()
	{
		DestructableObjectBehavior destructable = GetComponent<DestructableObjectBehavior>();
		destructable.Reset();
		destructable.AddEventNotifyDeath(GameGoldDiggerManager.Instance.GoldDiggerDead);
	}
}
