/*
 * Relays the physics callbacks for entering a trigger or a collision to handlers that other
 * components add through AddEventNotifyTrigger and AddEventNotifyCollision. With no handler, the
 * callback is ignored. The events are private, so handlers can be added here but not removed.
 */
using UnityEngine;

public class VehicleCollisionBehavior : MonoBehaviour {
	
	private event System.Action<Collision> EventNotifyCollision;
	private event System.Action<Collider> EventNotifyTrigger;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter(Collider otherCollider)
	{
		if(EventNotifyTrigger != null){
			EventNotifyTrigger(otherCollider);
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{	
		if(EventNotifyCollision != null){
			EventNotifyCollision(collision);
		}
	}
	
	public void AddEventNotifyCollision(System.Action<Collision> eventNotifyCollision)
	{
		this.EventNotifyCollision += eventNotifyCollision;
	}
	
	public void AddEventNotifyTrigger(System.Action<Collider> eventNotifyTrigger)
	{
		this.EventNotifyTrigger += eventNotifyTrigger;
	}
}
