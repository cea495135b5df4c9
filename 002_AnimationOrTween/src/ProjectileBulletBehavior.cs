/*
 * Moves a pooled bullet forward each frame while its ProjectileController allows updates, and
 * despawns it with an effect once the controller's measured travel reaches the range given to
 * Shoot. On trigger contact with a DestructableObjectBehavior it applies the shot power as damage
 * and spawns a hit effect. The object must carry a ProjectileController, since Start caches it and
 * Update reads it without a check. Shoot should give a positive range before updates run, because
 * with a range of zero the distance check passes on the first frame.
 */
using UnityEngine;

public class ProjectileBulletBehavior : MonoBehaviour
{

    public float _speed;
    public bool _pierce;
    public bool _attachProjectileHitEffect;
		
    public string _projectileHitEffectTag = "defaultBullet";

    public string _projectileDespawnEffectTag = "defaultBulletDespawn";
    private ProjectileController _projectileController;

    private float _shootPower;

    private float _killProjectileDistance;

    public string ProjectileHitEffectTag {
        get {
            return _projectileHitEffectTag;
        }
    }

    public string ProjectileDespawnEffectTag {
        get {
            return _projectileDespawnEffectTag;
        }
    }

    public float KillProjectileDistance {
        get {
            return _killProjectileDistance;
        }
        set {
            _killProjectileDistance = value;
        }
    }

    public float ShootPower {
        get {
            return _shootPower;
        }
        set {
            _shootPower = value;
        }
    }

    public ProjectileController ProjectileController {
        get {
            return _projectileController;
        }
        set {
            _projectileController = value;
        }
    }

    void Start() {
        _projectileController = gameObject.GetComponent<ProjectileController>();
    }

    public void Shoot(float power, float range) {
        _shootPower = power;
        _killProjectileDistance = range;
    }

    public void Update()
    {
        if (!_projectileController.PerformUpdate) {
            return;
        }

        // Moves _speed units per second along the facing direction; for example, a speed of 20
        // with a frame time of 0.02 moves the bullet 0.4 units.
        this.transform.position += this.transform.forward * _speed * Time.deltaTime;

        // The distance is straight-line travel measured by the controller from where the bullet
        // was on its first updated frame.
        if (_projectileController.ProjectileDeltaDistance >= _killProjectileDistance) {
            Effect pEffect = EffectSpawner.Instance.AcquireEffect(_projectileDespawnEffectTag);
            if (pEffect != null) {
                // The effect takes the bullet's parent so it stays in the same hierarchy after the
                // bullet is returned.
                pEffect.transform.parent = this.transform.parent;
                pEffect.transform.position = this.transform.position;
            }
            _projectileController.Destroy();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        DestructableObjectBehavior destructable = other.GetComponent<DestructableObjectBehavior>();

        // Colliders without the component pass this check, but the next condition also needs the
        // component, so they cause nothing.
        if (destructable != null && !destructable.HittableByBullets) {
            return;
        }

        // A target that is not Hittable takes no damage and does not stop the bullet.
        if (destructable != null && destructable.Hittable) {
            destructable.NotifyDamage(_shootPower);
            // The effect is picked using both the bullet's tag and the target's tag.
            Effect pEffect = EffectSpawner.Instance.AcquireShootEffect(_projectileHitEffectTag, destructable.ProjectileHitEffectTag);

            if (pEffect != null) {
                // Attached effects follow the target as it moves, while the others stay where the
                // hit happened.
                if (_attachProjectileHitEffect) {
                    pEffect.transform.parent = destructable.transform;
                }
                else {
                    pEffect.transform.parent = destructable.transform.parent;
                }
                pEffect.transform.position = this.transform.position;
            }

            //Destroy the bullet only if pierce flag is not set
            if (!_pierce) {
                _projectileController.Destroy();
            }
            else {
                //Destroy bullet if the destructable object cannot be killed.
                if (!destructable.Killable) {
                    // A piercing bullet keeps going only through targets that can be killed.
                    _projectileController.Destroy();
                }
            }
            
        }
    }

}
