/*
 * Base class for objects that are reused instead of recreated. SaveOriginalTransform records a
 * resting transform and collects every Renderer, Collider and UIPanel beneath the object, inactive
 * ones included. Activate and Deactivate then switch those components on or off without changing
 * the GameObject's active state, and Activate also runs the OnActivate hook for subclasses.
 * Destroy puts the transform back, stops a moving non-kinematic rigidbody and tells subscribers
 * that the object is free again.
 */
using UnityEngine;

public abstract class PoolableObject : MonoBehaviour
{
	private Vector3		_originalPosition;
	private Quaternion	_originalRotation;
	private Vector3		_originalScale;
	private int 		_originalLayer;

	private bool		_isActive;
	/// <summary>
	/// Activate sets this to true and Destroy sets it to false; Deactivate leaves it as it is.
	/// </summary>
	public bool IsActive { get { return _isActive; } set { _isActive = value; } }

	/// <summary>
	/// These arrays are filled by SaveOriginalTransform. Until then they are null and Array.ForEach
	/// throws ArgumentNullException, so SaveOriginalTransform must run before Activate or
	/// Deactivate.
	/// </summary>
	private Renderer[]	_renderArray;
	private Collider[]  _colliderArray;
	private UIPanel[]  	_panelArray;
	
	private event System.Action<PoolableObject>	EventNotifyDestroy;
	
	public virtual void OnActivate(){}
	public virtual void OnDestroy(){}
	
	public void Activate()
	{
		// Make original state active
		_isActive = true;

	 	System.Array.ForEach(_renderArray, ActivateRenderer);
		System.Array.ForEach(_colliderArray, ActivateCollider);
		System.Array.ForEach(_panelArray, ActivatePanel);

		OnActivate();
	}
	
	public void Deactivate()
	{
	 	System.Array.ForEach(_renderArray, DeactivateRenderer);
		System.Array.ForEach(_colliderArray, DeactivateCollider);
		System.Array.ForEach(_panelArray, DeactivatePanel);
	}
	
	public void RestoreOriginalTransform()
	{
		transform.position 		= _originalPosition;
		transform.rotation 		= _originalRotation;
		transform.localScale 	= _originalScale;
	}
	
	public void SaveOriginalTransform(Vector3 position, Quaternion rotation, Vector3 scale)
	{
		_originalPosition 		= position;
		_originalRotation 		= rotation;
		_originalScale    		= scale;	
		
		_renderArray 	  		= GetComponentsInChildren<Renderer>(true);
		_colliderArray		 	= GetComponentsInChildren<Collider>(true);
		_panelArray				= GetComponentsInChildren<UIPanel>(true);
	}
	
	public void Destroy()
	{
		// Reset all
		_isActive  				= false;
	    transform.position 		= _originalPosition;
	    transform.rotation 		= _originalRotation;
	    transform.localScale	= _originalScale;
		
		// Velocities are cleared only on a non-kinematic body, so a reused object does not keep
		// moving; with no rigidbody this block is skipped.
		if(gameObject.rigidbody && !gameObject.rigidbody.isKinematic)
		{
			rigidbody.velocity 			= Vector3.zero;
			rigidbody.angularVelocity 	= Vector3.zero;
		}
		
		// Subscribers are told last, after the transform and physics have been reset.
		if(EventNotifyDestroy != null)
			EventNotifyDestroy(this);
	}
	
	public void AddEventNotifyDestroy(System.Action<PoolableObject> eventNotifyDestroy)
	{
		EventNotifyDestroy += eventNotifyDestroy;
	}
	
	public void ActivateRenderer(Renderer renderer)
	{
		renderer.enabled = true;
	}
	
	public void DeactivateRenderer(Renderer renderer)
	{
		renderer.enabled = false;
	}
	
	public void ActivateCollider(Collider collider)
	{
		collider.enabled = true;
	}
	
	public void DeactivateCollider(Collider collider)
	{
		collider.enabled = false;
	}
	
	public void ActivatePanel(UIPanel component)
	{
		component.enabled = true;
	}
	
	public void DeactivatePanel(UIPanel component)
	{
		component.enabled = false;
	}

}
