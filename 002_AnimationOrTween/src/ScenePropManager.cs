using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places the level's props (obstacles) on the road: each LDPropElement names a prefab under
/// Resources/Props, which is instantiated into the newest road block and goes away with it, or
/// when it is destroyed.
/// </summary>
public class ScenePropManager : MonoBehaviour
{
	private Dictionary<string, GameObject> _prefabs = null;

	private static ScenePropManager _instance = null;

	/// <summary>
	/// Finds an existing manager, or creates one if the scene has none.
	/// </summary>
	public static ScenePropManager Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(ScenePropManager)) as ScenePropManager;

				if (!_instance)
				{
					_instance = new GameObject("ScenePropManager").AddComponent(typeof(ScenePropManager)) as ScenePropManager;
				}
			}

			return _instance;
		}
	}

	public void Load()
	{
		if (_prefabs == null)
		{
			_prefabs = new Dictionary<string, GameObject>();
		}
	}

	public void Unload()
	{
		_prefabs = null;
	}

	/// <summary>
	/// Like zombies, the prop lands at the element's x and z = -position in the newest block.
	/// Props spawned with harmful false (during a head start) do not hurt the hero.
	/// </summary>
	public void SpawnProp(LDPropElement element, float position, bool harmful)
	{
		// Spawns are dropped while not loaded.
		if (_prefabs == null)
		{
			return;
		}

		GameObject prefab;
		if (!_prefabs.TryGetValue(element.PrefabModel, out prefab))
		{
			prefab = Resources.Load("Props/" + element.PrefabModel) as GameObject;
			_prefabs[element.PrefabModel] = prefab;
		}

		GameObject prop = Instantiate(prefab) as GameObject;
		// Obstacle missions know their prop by the prefab's name.
		prop.name = prefab.name;
		prop.transform.position = new Vector3(element.Position.x, 0.0f, -position);
		prop.transform.rotation = element.Rotation;

		DestructableObjectBehavior destructable = prop.GetComponent<DestructableObjectBehavior>();
		if (destructable != null)
		{
			// Reset fills the hit points.
			destructable.Reset();
			destructable.Harmful = destructable.Harmful && harmful;
			destructable.AddEventNotifyDeath(delegate { PropDestroyed(prop, destructable); });
		}

		SceneBlockManager.Instance.AddGameObject(prop);
	}

	/// <summary>
	/// A destroyed prop counts for the obstacle missions and gives its points.
	/// </summary>
	void PropDestroyed(GameObject prop, DestructableObjectBehavior destructable)
	{
		MissionTracker.Instance.RegisterObjectDestruction(prop);
		RewardTracker.Instance.ProcessPoints(destructable.Points);
		Destroy(prop);
	}

	/// <summary>
	/// Props stand still on their block, so there is nothing to pause.
	/// </summary>
	public void SetPause(bool pause)
	{
	}
}
