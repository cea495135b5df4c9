/*
 * Tracks how far a pooled projectile has moved since its first updated frame after activation.
 * PerformUpdate gates that work, and ProjectileBulletBehavior also reads it. OnActivate resets
 * tracking and runs registered callbacks, and OnDestroy stops updates.
 */
using UnityEngine;

public class ProjectileController : PoolableObject {

    private float _projectileDeltaDistance;
    private Vector3 _initialPosition;
    private bool _initialDistanceSet;

    private System.Action EventNotifyActivate;

    private bool _performUpdate;

    public string _projectileHitEffectTag = "defaultBullet";

    public string ProjectileHitEffectTag {
        get {
            return _projectileHitEffectTag;
        }
    }

    public float ProjectileDeltaDistance {
        get {
            return _projectileDeltaDistance;
        }
    }

    public bool PerformUpdate {
        get {
            return _performUpdate;
        }
        set {
            _performUpdate = value;
        }
    }

	void Start () {

	}

    public void Restart() {
        
    }

    public override void OnActivate() {
        _performUpdate = true;
        // Reset so the next Update records a new start point, because reused objects would
        // otherwise measure from their previous launch spot.
        _initialDistanceSet = false;
        _projectileDeltaDistance = 0f;
        // Runs every callback added through AddEventNotifyActivate, on each activation.
        if (EventNotifyActivate != null) {
            EventNotifyActivate();
        }
    }

    public override void OnDestroy() {
        base.OnDestroy();
        _performUpdate = false;
    }

	// Update is called once per frame
	void Update () {
        if (!_performUpdate) {
            return;
        }

        // The start point is taken on the first frame rather than in OnActivate, so a move made
        // between activation and that frame becomes part of the start.
        if (!_initialDistanceSet) {
            _initialDistanceSet = true;
            _initialPosition = this.transform.position;
        }

        // Straight-line distance, not path length: from (0,0,0) to (3,0,4) gives 5.
        _projectileDeltaDistance = Vector3.Distance(this.transform.position, _initialPosition);
	}

    public void AddEventNotifyActivate(System.Action eventNotifyOnActivate) {
        // Handlers accumulate, so a handler added twice runs twice.
        EventNotifyActivate += eventNotifyOnActivate;
    }

}
