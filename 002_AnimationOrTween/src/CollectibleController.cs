/*
 * Pooled collectible body shared by all behaviours. It resets itself and announces activation,
 * removes itself once it passes z = -30, and plays an optional entry slide set by SetPosition.
 * When any collider whose root has a HeroController enters its trigger, it spawns the consume
 * effect, plays the consume sound and passes the hero to the registered collision listeners.
 */
using UnityEngine;

public class CollectibleController : PoolableObject {

    public float _animationMaxTimer     =   0.7f;
    public string _graphicConsumeEffectTag;
    public AudioSource _audioConsumeEffect;

    private float _animationTimer       = 0f;
    private float _outOfScreen          = -30f;

    private Vector3 _originPosition     = Vector3.zero;
    private Vector3 _finalPosition      = Vector3.zero;

    private System.Action EventNotifyActivate;
    private System.Action<HeroController> EventNotifyHeroCollision;

    public override void OnActivate()
    {
        _animationTimer = 0;

        if (EventNotifyActivate != null )
        {
            EventNotifyActivate();
        }
    }
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (transform.position.z <= _outOfScreen)
        {
            Destroy();
        }

        if (_animationTimer > 0f)
        {
            // The timer counts down from _animationMaxTimer to zero, so the object starts at the
            // origin and ends at the final point. With the default 0.7, it sits halfway when 0.35
            // is left.
            transform.position = Vector3.Lerp(_finalPosition, _originPosition, _animationTimer /_animationMaxTimer);
            _animationTimer -= Time.deltaTime;
            if (_animationTimer <= 0f)
            {
                // Snaps exactly onto the target, because the last step usually takes the timer
                // below zero.
                transform.position = _finalPosition;
            }
        }
	
	}

    void OnTriggerEnter(Collider other)
    {
        HeroController hero = other.transform.root.GetComponent<HeroController>();

        if (hero != null)
        {
            Effect effect = EffectSpawner.Instance.AcquireEffect(_graphicConsumeEffectTag);

            if (effect != null)
            {
                effect.transform.parent = transform.parent;
                effect.transform.position = transform.position;
            }

            if ( _audioConsumeEffect != null )
            {
                SoundController.Instance.PlaySFX(_audioConsumeEffect.name);
            }

            if (EventNotifyHeroCollision != null)
            {
                EventNotifyHeroCollision(hero);
            }
        }
    }

    public void AddEventNotifyHeroCollision(System.Action<HeroController> eventNotifyHeroCollision)
    {
        // Listeners are added with += and not removed here, so adding the same handler twice calls
        // it twice.
        EventNotifyHeroCollision += eventNotifyHeroCollision;
    }
    public void AddEventNotifyActivate(System.Action eventNotifyActivate)
    {
        EventNotifyActivate += eventNotifyActivate;
    }


    public void SetPosition(Vector3 originPosition, Vector3 finalPosition)
    {
        _animationTimer = _animationMaxTimer;
        _originPosition = originPosition;
        _finalPosition = finalPosition;
    }
}
