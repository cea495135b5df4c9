/*
 * Base for collectible behaviours. On Awake it takes the sibling CollectibleController and
 * subscribes its virtual handlers to that controller's activate, destroy and hero-collision
 * events, so subclasses only override the handlers they need.
 */
using UnityEngine;

[RequireComponent(typeof(CollectibleController))]
public class CollectibleBehaviorBase : MonoBehaviour {

    private CollectibleController _collectibleController             =   null;
    protected CollectibleController CollectibleController
    {
        get
        {
            return _collectibleController;
        }
    }

	// Use this for initialization
    private void Awake()
    {
        _collectibleController = gameObject.GetComponent<CollectibleController>();
        _collectibleController.AddEventNotifyActivate(OnActivate);
        // The destroy event passes the pooled object, and this handler ignores it.
        _collectibleController.AddEventNotifyDestroy(delegate(PoolableObject obj) { OnDestroy(); });
        _collectibleController.AddEventNotifyHeroCollision(OnHeroCollision);
    }

    // Use this for initialization
    private void Start () 
    {

	}
	
	// Update is called once per frame
	private void Update () 
    {
	
	}

    public virtual void OnActivate()
    {
    }

    public virtual void OnDestroy()
    {
    }

    public virtual void OnHeroCollision(HeroController hero)
    {
    }
}
