/*
 * During Awake, makes one instance of each prefab in _objectPrefabs and parents it under this
 * object. The instance array is resized to match the prefab list, and only empty or destroyed
 * slots are filled.
 */
using UnityEngine;

public class SceneBuilder : MonoBehaviour {
	
	public GameObject[]	_objectPrefabs;
	
	private GameObject[] _objectInstances;
		
	private void Start()
	{
	}
	
	private void Awake()
	{
		if(_objectInstances == null || _objectInstances.Length != _objectPrefabs.Length)
			_objectInstances = new GameObject[_objectPrefabs.Length];
		
		for(int i=0; i < _objectPrefabs.Length; i++)
		{
			if( !_objectInstances[i] )
			{
				_objectInstances[i] 					= Instantiate(_objectPrefabs[i]) as GameObject;
				_objectInstances[i].transform.parent 	= transform;
			}			
		}
	}
	
	private void Update()
	{
	}
}
