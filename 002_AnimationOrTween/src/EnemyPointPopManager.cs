/*
 * Keeps a singleton pool of point-pop objects, created in Awake and filled from _pointPopModels in
 * Start, and hands out instances parented to this object with a reset local transform.
 */
using UnityEngine;

public class EnemyPointPopManager : MonoBehaviour {
    public static EnemyPointPopManager Instance { get; private set; }
    public ObjectPoolModel[] _pointPopModels;
    ObjectPool<PointPop> _objectPool;

    void Start() {
        //preallocates all the objects specify in the pointPopModels
        _objectPool.AllocateAll(_pointPopModels);
    }

    void Awake() {
        _objectPool = new ObjectPool<PointPop>(gameObject,true);
        Instance = this;
    }

    public void OnApplicationQuit() {
        _objectPool.ClearAll();
    }

    void Update() {
    }

    public PointPop CreatePointPop(GameObject owner) {
        // create points pop
        PointPop pointPop = _objectPool.AcquireObject(_pointPopModels[0].Prefab);
        if(pointPop != null){
            pointPop.Activate();

            pointPop.transform.parent = transform;
            pointPop.transform.localPosition = Vector3.zero;
            pointPop.transform.rotation = Quaternion.identity;
            pointPop.transform.localScale = Vector3.one;
        }
        return pointPop;
    }
}
