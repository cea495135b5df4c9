using UnityEngine;

/// <summary>
/// Pool of the vehicles' projectiles; weapons allocate their models once and then acquire
/// projectiles by prefab. Instance is the most recently awakened spawner.
/// </summary>
public class ProjectileSpawner : MonoBehaviour
{
	private ObjectPool<ProjectileController> _objectPool;

	public static ProjectileSpawner Instance { get; private set; }

	private void Awake()
	{
		_objectPool = new ObjectPool<ProjectileController>(gameObject, false);
		Instance = this;
	}

	public void OnApplicationQuit()
	{
		// Clears the pool on quit.
		_objectPool.ClearAll();
	}

	/// <summary>
	/// A model already allocated is skipped, so weapons may call this on every setup.
	/// </summary>
	public void AllocateProjectile(ObjectPoolModel model)
	{
		ProjectileController projectile = model.Prefab.GetComponent<ProjectileController>();
		if (projectile != null && !_objectPool.IsAllocated(projectile))
		{
			_objectPool.Allocate(projectile, model.NumToAllocate);
		}
	}

	/// <summary>
	/// Returns null when every projectile of that prefab is in use.
	/// </summary>
	public ProjectileController AcquireProjectile(PoolableObject prefab)
	{
		return _objectPool.AcquireObject(prefab);
	}
}
