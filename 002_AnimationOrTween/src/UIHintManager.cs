/*
 * Owns the pool of UIHint objects, looked up by tag, and the shared container that hints can
 * anchor to. Awake creates the pool and sets Instance, and Start allocates the configured models.
 * CreateHint takes a hint for the tag, activates it and gives it the container only when asked. It
 * then parents the hint here with its local transform reset, and returns null when the pool yields
 * nothing.
 */
using System;
using UnityEngine;
using Object =  UnityEngine.Object;

public class UIHintManager : MonoBehaviour
{
    public ObjectPoolModel[] _uiHints;

    private ObjectPool<UIHint> _objectPool;

    public static UIHintManager Instance { get; private set; }

    UIWidget _container = null;

    private void Start()
    {
        _objectPool.AllocateAll(_uiHints);
    }

    private void Awake()
    {
        _objectPool = new ObjectPool<UIHint>(gameObject, true);
        Instance = this;
    }

    public void OnApplicationQuit()
    {
        _objectPool.ClearAll();
    }

    void Update()
    {

    }

    public void SetContainer(UIWidget container)
    {
        _container = container;
    }

    public UIHint CreateHint(GameObject owner, string hintTag, bool hasContainer)
    {
        UIHint hint = _objectPool.AcquireObject(hintTag);

        if (hint != null)
        {
            hint.Activate();

            if(hasContainer)
                hint.SetContainer(_container);

            hint.transform.parent = transform;
            hint.transform.localPosition = Vector3.zero;
            hint.transform.rotation = Quaternion.identity;
            hint.transform.localScale = Vector3.one;
        }

        return hint;
    }
}
