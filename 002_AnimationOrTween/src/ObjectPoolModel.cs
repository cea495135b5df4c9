/*
 * Inspector-serializable pair of a prefab and how many copies ObjectPool.Allocate makes of it, ten
 * by default.
 */
using UnityEngine;

[System.Serializable]
public class ObjectPoolModel {
    
    public PoolableObject _prefab;
    public int _numToAllocate = 10;

    public PoolableObject Prefab { get { return _prefab; } }
    public int NumToAllocate { get { return _numToAllocate; } }
}
