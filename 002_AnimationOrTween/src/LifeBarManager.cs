/*
 * Owns the pool of LifeBar objects and publishes the most recent manager through Instance. Awake
 * creates the pool before Start allocates the configured models, so CreateLifeBar can hand out
 * bars only after Start has run. Each bar comes from the first model's prefab and is activated,
 * then parented here with its local transform reset.
 */
using UnityEngine;

public class LifeBarManager : MonoBehaviour
{
    #region Properties

    public ObjectPoolModel[] _lifeBarModels;
    ObjectPool<LifeBar> _objectPool;

    public static LifeBarManager Instance { get; private set; }

    #endregion

    #region Unity Methods

    // Use this for initialization
    void Start()
    {
        _objectPool.AllocateAll(_lifeBarModels);
    }

    void Awake()
    {
        _objectPool = new ObjectPool<LifeBar>(gameObject, true);

        Instance = this;
    }

    public void OnApplicationQuit()
    {
        _objectPool.ClearAll();
    }

    // Update is called once per frame
    void Update()
    {
    }

    #endregion

    #region Public Methods

    public LifeBar CreateLifeBar(GameObject owner)
    {
        // Only the first model is used, so the array must hold at least one entry.
        LifeBar lifeBar = _objectPool.AcquireObject(_lifeBarModels[0].Prefab);

        if (lifeBar != null)
        {
            lifeBar.Activate();
            lifeBar.transform.parent = transform;
            lifeBar.transform.localPosition = Vector3.zero;
            lifeBar.transform.rotation = Quaternion.identity;
            lifeBar.transform.localScale = Vector3.one;
        }

        return lifeBar;
    }

    #endregion
}
