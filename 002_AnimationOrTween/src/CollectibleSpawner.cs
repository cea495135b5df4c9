/*
 * Owns the pool of collectible objects and places them in the scene. Awake allocates every
 * configured model in one pool and builds a type-to-model lookup for type-based and coin spawns.
 * Level-data spawns take the prefab straight from the element and hand out transformation types in
 * turn to any collectible that carries a transformation behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectibleSpawner : MonoBehaviour {

    public enum CollectibleType
    {
        Coin,
        DoubleCoin,
        MechaTransform,
    }

    public CollectibleObjectStruct[] _collectibleModels          =   null;

    //for controled spawner
    private ObjectPool<CollectibleController> _collectiblePool          =   null;
    /// <summary>
    /// Filled once in Awake. Dictionary.Add throws if two models share a type, and
    /// AcquireCollectible throws KeyNotFoundException for a type with no model.
    /// </summary>
    private Dictionary<CollectibleType, ObjectPoolModel> _collectibleIndex        =   null;
    /// <summary>
    /// Type used by SpawnCoin. It starts as Coin in Awake and changes only through SetCoinType.
    /// </summary>
    private CollectibleType _coinType;

    /// <summary>
    /// Stays None only until the first transformation collectible is loaded. After that it holds
    /// the last type handed out.
    /// </summary>
    private ContentEnums.HeroTransformationType _lastTransformation = ContentEnums.HeroTransformationType.None;

	// Use this for initialization
	void Start () {
	
	}

    void Awake()
    {
        _collectiblePool = new ObjectPool<CollectibleController>(gameObject, false);

        foreach (CollectibleObjectStruct objectStruct in _collectibleModels)
        {
            _collectiblePool.Allocate(objectStruct.Model);
        }

        _collectibleIndex = new Dictionary<CollectibleType, ObjectPoolModel>();

        foreach (CollectibleObjectStruct objectStruct in _collectibleModels)
        {
            _collectibleIndex.Add(objectStruct.Type, objectStruct.Model);
        }
        _coinType = CollectibleType.Coin;
    }

    public void OnApplicationQuit()
    {
        _collectiblePool.ClearAll();
    }

    public void SetCoinType(CollectibleType type)
    {
        _coinType = type;
    }

    public void SpawnCollectible(CollectibleType type, Vector3 position, Transform parent)
    {
        CollectibleController collectible = AcquireCollectible(type);

        if (collectible != null)
        {
            collectible.transform.position = position;
            collectible.transform.parent = parent;
        }
    }

    public void SpawnCollectible(CollectibleType type, Vector3 positionOrigin, Vector3 positionDestiny, Transform parent)
    {
        CollectibleController collectible = AcquireCollectible(type);

        if (collectible != null)
        {
            // The controller slides itself from origin to destination, so only the parent is set
            // here.
            collectible.SetPosition( positionOrigin, positionDestiny );
            collectible.transform.parent = parent;
        }
    }

    public void SpawnCollectible(LDCollectableElement element, float gap)
    {
        CollectibleController collectible = _collectiblePool.AcquireObject(element.PrefabModel);

        if (collectible)
        {
            LoadCollectible(collectible, element, gap);
            SceneBlockManager.Instance.AddGameObject(collectible.gameObject);
        }
    }

    public void LoadCollectible(CollectibleController collectible, LDCollectableElement element, float gap)
    {
        Vector3 position = element.Position;

        // The element position becomes an offset added to the pooled object's current position.
        // With element (1.5, 2, 10) and gap 40, the object moves by (1.5, 0, -40).
        position.z = -gap;
        position.y = 0;
        collectible.transform.position += position;
        collectible.transform.rotation = element.Rotation;

        CollectibleTransformationBehavior behavior = collectible.GetComponent<CollectibleTransformationBehavior>();

        if( behavior != null )
        {

            if( _lastTransformation == ContentEnums.HeroTransformationType.None)
            {
                // Enum GetHashCode returns the underlying value, so this draws 2 or 3 (from Mecha
                // up to but not including Count). Adding None (0) leaves it unchanged, which gives
                // Mecha or LawMower.
                int randcount = UnityEngine.Random.Range(ContentEnums.HeroTransformationType.HeroTransformationMecha.GetHashCode(), ContentEnums.HeroTransformationType.Count.GetHashCode());
                behavior.Type = (ContentEnums.HeroTransformationType)( (int)ContentEnums.HeroTransformationType.None + randcount );
                _lastTransformation = behavior.Type;
            }else{
                // Later loads step forward and wrap at Count. After a random LawMower, the next
                // types are Mecha, LawMower, Mecha and so on.
                _lastTransformation = (ContentEnums.HeroTransformationType)( (int)_lastTransformation + 1 );
                if( _lastTransformation >= ContentEnums.HeroTransformationType.Count )
                    _lastTransformation = ContentEnums.HeroTransformationType.HeroTransformationMecha;
                behavior.Type = _lastTransformation;
            }

        }
    }

    public void SpawnCoin(Vector3 position, Transform parent)
    {
        SpawnCollectible( _coinType, position, parent);
    }

    public void SpawnCoin(Vector3 positionOrigin, Vector3 positionDestiny, Transform parent)
    {
        SpawnCollectible(_coinType, positionOrigin, positionDestiny, parent);   
    }

	// Update is called once per frame
	void Update () {
	}

    public CollectibleController AcquireCollectible( CollectibleType type )
    {
        return _collectiblePool.AcquireObject(_collectibleIndex[type].Prefab);
    }
}
