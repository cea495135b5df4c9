/*
 * Scene-wide entry point for collectibles. The lazily found or created singleton loads one
 * CollectibleSpawner from Resources as its child and forwards spawn and coin-type requests to it.
 * Each forwarding call does nothing while no spawner is loaded, so calls made before Load or after
 * Unload are dropped.
 */
using UnityEngine;

public class CollectibleManager : MonoBehaviour
{
    private CollectibleSpawner _collectibleSpawner          =   null;
    /// <summary>
    /// Static flag raised in OnDestroy. Other code can check it without touching Instance, whose
    /// getter would create a new manager.
    /// </summary>
    public static bool _isDestroying                        =   false;

    private static CollectibleManager _instance             =   null;

    public static CollectibleManager Instance
    {
        get
        {
            if(!_instance)
            {
                _instance = FindObjectOfType(typeof(CollectibleManager)) as CollectibleManager;

                if (!_instance)
                {
                    _instance = new GameObject("CollectibleManager").AddComponent(typeof(CollectibleManager)) as CollectibleManager;
                }
            }

            return _instance;
        }
    }

    public void Load()
    {
        // Does nothing while a spawner exists, so repeated calls keep a single spawner.
        if (!_collectibleSpawner)
        {
            GameObject newObject = Instantiate(Resources.Load("Spawners/CollectibleSpawner")) as GameObject;

            if (newObject)
            {
                _collectibleSpawner = newObject.GetComponent<CollectibleSpawner>();
                newObject.transform.parent = gameObject.transform;
            }
        }
    }

    public void Unload()
    {
        if ( _collectibleSpawner )
        {
            // Unity defers destruction to the end of the frame. After that the field tests false
            // and Load can create a new spawner.
            Destroy(_collectibleSpawner.gameObject);
        }
    }

    public void SpawnCollectible(LDCollectableElement element, float gap)
    {
        if (_collectibleSpawner)
        {
            _collectibleSpawner.SpawnCollectible(element, gap);
        }
    }

    public void SpawnCoin(Vector3 position, Transform parent)
    {
        if (_collectibleSpawner)
        {
            _collectibleSpawner.SpawnCoin(position,parent);
        }
    }

    public void SpawnCoin(Vector3 positionOrigin, Vector3 positionDestiny, Transform parent)
    {
        if (_collectibleSpawner)
        {
            _collectibleSpawner.SpawnCoin(positionOrigin, positionDestiny, parent);
        }
    }

    public void SetCoinType(CollectibleSpawner.CollectibleType type)
    {
        if ( _collectibleSpawner )
        {
            _collectibleSpawner.SetCoinType(type);
        }
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnDestroy()
    {
        _isDestroying = true;
    }
}
