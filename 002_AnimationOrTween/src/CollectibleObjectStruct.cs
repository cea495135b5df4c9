/*
 * Asset that pairs a collectible type with its pool model. The spawner allocates each model in its
 * pool and maps the type to it.
 */
using UnityEngine;

public class CollectibleObjectStruct : ScriptableObject 
{

    public CollectibleSpawner.CollectibleType _type     =   CollectibleSpawner.CollectibleType.Coin;
    public ObjectPoolModel _model                       =   null;
    
    public CollectibleSpawner.CollectibleType Type
    {
        get
        {
            return _type;
        }
    }

    public ObjectPoolModel Model
    {
        get
        {
            return _model;
        }
    }

}
