using UnityEngine;

/// <summary>
/// Mecha missile: flies from where it was fired onto its target marker in MissileTime seconds,
/// damages what it touches on the way, and explodes on arrival.
/// </summary>
public class ProjectileMissileBehavior : MonoBehaviour
{
	public float _missileTime = 1f;

	public string _projectileHitEffectTag = "defaultMissile";

	public string _projectileExplosionEffectTag = "defaultMissileExplosion";

	private ProjectileController _projectileController;

	private GameObject _target;

	private float _shootPower;

	private float _timer;

	private Vector3 _startPosition;

	public float MissileTime {
		get {
			return _missileTime;
		}
	}

	void Start() {
		_projectileController = gameObject.GetComponent<ProjectileController>();
	}

	/// <summary>
	/// The start point is taken on the first update, so the launcher may still move the missile
	/// after this call.
	/// </summary>
	public void SetupMissile(GameObject target, float power) {
		_target = target;
		_shootPower = power;
		_timer = 0f;
	}

	public void Update()
	{
		if (!_projectileController.PerformUpdate || _target == null) {
			return;
		}

		if (_timer == 0f) {
			_startPosition = this.transform.position;
		}

		_timer += Time.deltaTime;
		this.transform.position = Vector3.Lerp(_startPosition, _target.transform.position, _timer / _missileTime);

		if (_timer >= _missileTime) {
			Effect pEffect = EffectSpawner.Instance.AcquireEffect(_projectileExplosionEffectTag);
			if (pEffect != null) {
				pEffect.transform.parent = this.transform.parent;
				pEffect.transform.position = this.transform.position;
			}
			_target = null;
			_projectileController.Destroy();
		}
	}

	void OnTriggerEnter(Collider other)
	{
		DestructableObjectBehavior destructable = other.GetComponent<DestructableObjectBehavior>();

		if (_target != null && destructable != null && destructable.Hittable) {
			destructable.NotifyDamage(_shootPower);
			Effect pEffect = EffectSpawner.Instance.AcquireShootEffect(_projectileHitEffectTag, destructable.ProjectileHitEffectTag);

			if (pEffect != null) {
				pEffect.transform.parent = destructable.transform.parent;
				pEffect.transform.position = this.transform.position;
			}
		}
	}

}
