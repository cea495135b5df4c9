/*
 * Shows only the hero matching the saved selection. On a new record it plays that hero's "UIcheer"
 * animation and cheer sound and reveals the record object.
 */
using UnityEngine;

public class ScoreScreenHeroAnim : MonoBehaviour {
	public GameObject[] _heroes;

	private Animation _heroAnimation;
    public GameObject _recordObject;

	public ScoreScreenHeroAnim() {
	}

	private void Start() {
        string cheerSound = string.Empty;

        foreach (GameObject hero in _heroes) {
            // Each hero is activated first because GetComponentInChildren skips inactive objects.
            // Heroes that do not match are switched back off.
            hero.SetActive(true);
			Character character = hero.GetComponentInChildren<Character>();
			if (character != null && PlayerSaveUtil.Instance.SelectedHero == (int)character.HeroType) {
                _heroAnimation = character.gameObject.GetComponent<Animation>();
                cheerSound = character.cheerSound;
            } else {
                hero.SetActive(false);
            }
        }

        // If several heroes match, the last one's animation and sound are used.
        if (RewardTracker.Instance != null && RewardTracker.Instance.NewRecord && _heroAnimation != null) {
            _heroAnimation.Play("UIcheer");
            if (cheerSound != string.Empty)
            {
                SoundController.Instance.PlaySFX(cheerSound);
            }
            _recordObject.SetActive(true);
        }
	}

	private void Update() {
	}
}
