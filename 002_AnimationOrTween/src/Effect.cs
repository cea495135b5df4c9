/*
 * Runs a pooled visual effect and ends it after a computed length. Awake gathers child particle
 * systems and animations, including inactive ones, and computes that length. OnActivate restarts
 * the timer and plays the optional sound. Update calls the inherited Destroy once the length has
 * elapsed. OnDestroy clears the particles and stops the animations.
 */
using UnityEngine;

public class Effect : PoolableObject {
	private ParticleSystem[] _particles;
	private Animation[] _animations;
	private float _effectTimer;
	private float _effectStartTimer;

	public string _sound;

	private void Start() {
	}


	private void Awake() {
		_particles = gameObject.GetComponentsInChildren<ParticleSystem>(true);
		_animations = gameObject.GetComponentsInChildren<Animation>(true);
		_effectTimer = EffectLenght();
	}


	private void Update() {
        // A length of zero turns off the timed Destroy, for example an effect with only looping
        // animations and no particles.
        if (_effectTimer == 0)
        {
            return;
        }
		if (Time.time > _effectStartTimer + _effectTimer) {
			Destroy();
		}
	}

	public override void OnActivate() {
		Reset();
		if (_sound != string.Empty)
		{
			SoundController.Instance.PlaySFX(_sound);
		}
	}

	public override void OnDestroy() {
		base.OnDestroy();

		foreach (ParticleSystem particle in _particles) {
			if (particle) {
				particle.Clear();
			}
		}

		foreach (Animation anim in _animations) {
			if (anim) {
				anim.Stop();
			}
		}
	}

	public void Reset() {
		_effectStartTimer = Time.time;
	}

	public bool IsEffectOver() {
		bool result = true;

		if (_particles != null) {
			// The loop stops at the first particle system still playing, because the increment
			// clears result and the condition then fails.
			for (int i = 0; result && i < _particles.Length; result &= !_particles[i].isPlaying, ++i) {
				;
			}
		}

		if (_animations != null) {
			for (int i = 0; result && i < _animations.Length; ++i) {
				if (_animations[i].isPlaying) {
					// Looping and ClampForever animations never end on their own, so they do not
					// keep the effect from counting as over.
					if (_animations[i].wrapMode != WrapMode.ClampForever && _animations[i].wrapMode != WrapMode.Loop) {
						result &= !_animations[i].isPlaying;
					}
				}
			}
		}

		return result;
	}

	public void SetEffectLenght(float lenght) {
		_effectTimer = lenght;
	}

	public float EffectLenght() {
		float result = 0;

		if (_particles != null) {
			foreach (ParticleSystem particle in _particles) {
				// The length is the longest single duration, not a sum: particles lasting 1.5 and
				// 0.8 with a 2.0 clip give 2.0.
				result = (particle.duration > result) ? particle.duration : result;
			}
		}

		if (_animations != null) {
			foreach (Animation anim in _animations) {
				if (anim.wrapMode != WrapMode.ClampForever && anim.wrapMode != WrapMode.Loop) {
					result = (anim.clip.length > result) ? anim.clip.length : result;
				}
			}
		}

		return result;
	}

}
