/*
 * Keeps per-name queues of pre-instantiated components so they can be handed out and returned
 * instead of created and destroyed. Allocate instantiates copies of a prefab, registers
 * ReleaseObject as each copy's destroy notification and queues them. AcquireObject dequeues one,
 * restores its saved transform and activates it; ReleaseObject puts it back through PoolObject.
 * Object names key every dictionary, so each copy is renamed to its prefab's name. A small int[3]
 * per name tracks usage counts, which OnClearAll only logs.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool<T> where T : PoolableObject
{
    /// <summary>
    /// Static in a generic class, so there is one field per closed type T. Every pool of that T
    /// shares this root, which is found by name or created once at (1000,1000,1000).
    /// </summary>
    private static GameObject _objectRepository;

    Dictionary<string, Queue<T>> _objects;
    /// <summary>
    /// Per name: [0] objects currently acquired, [1] the highest value [0] has reached, [2] copies
    /// allocated in total.
    /// </summary>
    Dictionary<string, int[]> _objectsCounter;

    bool _keepAllocated;

    GameObject _owner;
    GameObject _repositoryNode;

    /// <summary>
    /// When true and keepAllocated is false, objects are switched active on acquire and inactive on
    /// return. With keepAllocated they stay active, and PoolObject calls Deactivate instead.
    /// </summary>
    bool _autoActive = true;

    public ObjectPool(GameObject owner, bool keepAllocated=false)
    {
        if(_objectRepository == null)
        {
            GameObject repository = GameObject.Find("ObjectRepository");

            if(repository == null)
            {
                repository = new GameObject();
                repository.name = "ObjectRepository";
                repository.transform.position = new Vector3(1000,1000,1000);
            }

            _objectRepository = repository;
        }

        _objects = new Dictionary<string, Queue<T>>();
        _objectsCounter = new Dictionary<string, int[]>();
        _owner = owner;

        if(_repositoryNode == null)
        {
            _repositoryNode = new GameObject("Repository_"+_owner.name);
            _repositoryNode.transform.parent = _objectRepository.transform;
            _repositoryNode.transform.localPosition = Vector3.zero;
        }

        _keepAllocated = keepAllocated;
    }

    public bool AutoActive
    {
        set { _autoActive = value; }
        get { return _autoActive; }
    }

    public bool KeepAllocated
    {
        set { _keepAllocated = value; }
        get { return _keepAllocated; }
    }

    public void AllocateAll(ObjectPoolModel[] models)
    {
        foreach(ObjectPoolModel objModel in models)
        {
            this.Allocate(objModel);
        }
    }

    /// <summary>
    /// A null model, or a prefab lacking a T component, is skipped without logging.
    /// </summary>
    public void Allocate(ObjectPoolModel model)
    {
        if(model != null)
        {
            T tObj = model.Prefab.GetComponent<T>();
            if(tObj != null)
            {
                Allocate(tObj, model.NumToAllocate);
            }
        }
    }

    public void Allocate(T obj, int number)
    {
        if(!_objects.ContainsKey(obj.name))
        {
            _objects.Add(obj.name, new Queue<T>());
        }

        if(!_objectsCounter.ContainsKey(obj.name))
        {
            _objectsCounter.Add(obj.name, new int[3]);
        }

        for(int i=0; i<number; i++)
        {
            // Each copy stores the source prefab's transform so AcquireObject can reset it.
            // Renaming drops the "(Clone)" suffix Unity adds, keeping the name equal to the
            // dictionary key.
            T copy = GameObject.Instantiate(obj) as T;
            copy.SaveOriginalTransform(obj.transform.position, obj.transform.rotation, obj.transform.localScale);
            copy.name = obj.name;
            copy.AddEventNotifyDestroy(new System.Action<PoolableObject>(ReleaseObject));
            if(_keepAllocated) copy.gameObject.SetActive(true);
            PoolObject(copy);

            _objectsCounter[obj.name][2] ++;
        }
    }

    public bool IsAllocated(T obj)
    {
        return _objects.ContainsKey(obj.name);
    }

    public void ClearAll()
    {
        foreach(string name in _objects.Keys)
        {
            Clear(name);
        }
    }

    /// <summary>
    /// Destroys only objects still waiting in the queue; acquired ones are untouched. The name
    /// stays registered with an empty queue, so IsAllocated remains true.
    /// </summary>
    public void Clear(string name)
    {
        if(_objects.ContainsKey(name))
        {
            Queue<T> queue = _objects[name];
            foreach(T item in queue)
            {
                GameObject.Destroy(item.gameObject);
            }
            queue.Clear();
        }
    }

    public T[] GetObjects(T model)
    {
        T[] objects = null;

        if((model != null) && (_objects.ContainsKey(model.name)))
        {
            objects = _objects[model.name].ToArray();
        }

        return objects;
    }

    /// <summary>
    /// Collects only idle objects still in queues, never acquired ones. With nothing pooled the
    /// result is an empty array.
    /// </summary>
    public T[] GetObjects()
    {
        List<T> list = new List<T>();
        foreach(string typeCode in _objects.Keys)
        {
            list.AddRange(_objects[typeCode]);
        }

        if(list != null)
        {
            return list.ToArray();
        }

        return null;
    }

    public void Clear(T obj)
    {
        Clear(obj.name);
    }

    public T AcquireObject(PoolableObject obj)
    {
        return AcquireObject(obj.name);
    }

    public bool HasAny(string objName)
    {
        if(!_objects.ContainsKey(objName))
        {
            Debug.LogError("[ERROR]: ObjectPool::HasAny - objects of the specified type are not allocated (type = "+objName+")");
            return false;
        }
        if(_objects[objName].Count == 0)
        {
            return false;
        }
        return true;
    }

    public T AcquireObject(string objName)
    {
        if(_objectsCounter.ContainsKey(objName))
        {
            // Example: three acquires give [0]=3 and [1]=3. One release drops [0] to 2, and a
            // fourth acquire makes [0]=3 again while [1] stays 3.
            _objectsCounter[objName][0] ++;
            _objectsCounter[objName][1] = 
                _objectsCounter[objName][1] > _objectsCounter[objName][0]?
                    _objectsCounter[objName][1] : _objectsCounter[objName][0];
        }

        if(!_objects.ContainsKey(objName))
        {
            Debug.LogError("[ERROR]: ObjectPool::AcquireObject - objects of the specified type are not allocated (type = "+objName+")");
            return null;
        }

        // An empty queue makes this return null rather than grow the pool; HasAny can be checked
        // first.
        if(_objects[objName].Count == 0)
        {
            Debug.LogWarning("[WARNING]: ObjectPool::AcquireObject - no more objects of the type available (type = "+objName+")");
            return null;
        }

        T obj = _objects[objName].Dequeue();
        obj.RestoreOriginalTransform();
        if(_autoActive && !_keepAllocated)
        {
            obj.gameObject.SetActive(true);
            obj.OnActivate();
        }
        return obj;
    }

    /// <summary>
    /// Runs the object's OnDestroy hook before requeueing. The name must be one this pool
    /// allocated, since PoolObject indexes _objects directly.
    /// </summary>
    public void ReleaseObject(PoolableObject obj)
    {
        obj.OnDestroy();
        if(_objectsCounter.ContainsKey(obj.name))
        {
            _objectsCounter[obj.name][0] --; 
        }
        PoolObject(obj as T);
    }
    private void PoolObject(T obj)
    {
        if(_autoActive && !_keepAllocated)
        {
            obj.gameObject.SetActive(false);
        }
        // Returned objects are parented under the owner.
        obj.transform.parent = _owner.transform;
        if(_keepAllocated)
            obj.Deactivate();
        _objects[obj.name].Enqueue(obj);
    }

    /// <summary>
    /// Only logs each name's counters; nothing is cleared here.
    /// </summary>
    public void OnClearAll()
    {
        Debug.Log("[DEBUG]:ObjectPool::OnClearAll - owner = "+_owner.name);
        foreach(string key in _objectsCounter.Keys)
        {
            Debug.Log("[DEBUG]:ObjectPool::OnClearAll - object = "+key+
                " allocation: current = "+_objectsCounter[key][0] +
                ", max = "+_objectsCounter[key][1] +
                ", total = "+_objectsCounter[key][2] );
        }
    }
}
