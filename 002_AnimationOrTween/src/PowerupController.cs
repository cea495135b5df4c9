/*
 * Slides the power-up buttons in and out around the start of a round. After GameStarted, except in
 * the first game session, it waits two seconds and plays the in animations. Update then counts
 * _timerForPowerupsToShow down; at zero it plays the out animations and reports unused items once
 * the left one ends.
 */
using UnityEngine;
using System.Collections;

public class PowerupController : MonoBehaviour
{
    public GameObject[] _powerupBackgrounds;
    public Animation _rightAnimation;
    public Animation _leftAnimation;
    public float _timerForPowerupsToShow;
    private bool _powerUpsShown;
    public PowerUpButtonHandler[] _powerUpButtons;
	void Start () 
	{
        foreach (var t in _powerUpButtons)
        {
            t.Setup();
        }
	}
	
    private IEnumerator HidePowerUps()
    {
        _rightAnimation.Play("PowerUpAnimOutRight");
        _leftAnimation.Play("PowerUpAnimOutLeft");
        // Only the left animation is polled, so the report can come before the right one has
        // finished.
        while (_leftAnimation.isPlaying)
        {
            yield return null;
        }
        AnaliticsManager.Instance.RegisterNoConsumedItens();
    }

    public void ShowPowerUps()
    {
        _rightAnimation.Play("PowerUpAnimInRight");
        _leftAnimation.Play("PowerUpAnimInLeft");
        _powerUpsShown = true;
    }

    public void GameStarted()
    {
        if (!PlayerSaveUtil.Instance.FirstGameSession)
        {
            StartCoroutine(WaitToShowPowerUps());
        }
    }

    private IEnumerator WaitToShowPowerUps()
    {
        yield return new WaitForSeconds(2.0f);
        ShowPowerUps();
    }

	void Update () 
	{

        if (_powerUpsShown)
        {
            _timerForPowerupsToShow -= Time.deltaTime;
            if (_timerForPowerupsToShow <= 0)
            {
                _powerUpsShown = false;
                StartCoroutine(HidePowerUps());
            }
        }
    }
}
