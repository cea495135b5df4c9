/*
 * Runs the mission-complete banner as a chain of tweens. ShowMissionComplete plays the slide-in
 * tween, and when that finishes, BounceHud plays the bounce. UpdateMissionHud counts the display
 * timer down each frame; at zero it plays the bounce in reverse, and that tween's finish slides
 * the banner back out. The onFinished handlers are added as each step starts and removed again in
 * HideMissionComplete and Reset, so a repeated show begins without callbacks left from the
 * previous one.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class MissionHudHandler
{
    #region Editor

    public Transform _missionIcon;
    public Transform _missionIconBg;
    public TweenPosition _missionHUDIn;
    public TweenPosition _missionHUDBounce;
    public float _timerShowingMissionComplete = 1;

    #endregion

    #region State

    /// <summary>
    /// Seconds left before the bounce back; it counts down only while a mission is showing.
    /// </summary>
    public float _timer;

    #endregion

    #region Internals

    private bool _showingMission = false;
    private bool _bouncedBack = false;

    #endregion

    #region Public Methods

    public void Setup()
    {
    }

    public void SetMissionIcon(string missionID)
    {
        int iconDepth = 0;
        if (_missionIcon.childCount > 0)
            for (int i = _missionIcon.childCount, j = 0; j < i; ++j)
                Object.DestroyImmediate(_missionIcon.GetChild(0).gameObject);
        GameObject missionIcon = MissionTracker.Instance.InstantiateIconOfMission(missionID);
        if (missionIcon != null)
        {
            // The scale is saved before reparenting and restored afterwards, because setting
            // parent keeps world scale and would change the local scale.
            Vector3 scale = missionIcon.transform.localScale;
            missionIcon.transform.parent = _missionIcon;
            missionIcon.transform.localPosition = Vector3.zero;
            missionIcon.transform.localScale = scale;
            iconDepth = missionIcon.GetComponent<UISprite>().depth;
        }
        if (_missionIconBg.childCount > 0)
            for (int i = _missionIconBg.childCount, j = 0; j < i; ++j)
                Object.DestroyImmediate(_missionIconBg.GetChild(0).gameObject);
        GameObject bg = MissionTracker.Instance.InstantiateIconBgOfMission(missionID);
        if (bg != null)
        {
            Vector3 scale = bg.transform.localScale;
            bg.transform.parent = _missionIconBg;
            bg.transform.localPosition = Vector3.zero;
            bg.transform.localScale = scale;
            UISprite sprite = bg.GetComponent<UISprite>();
            // Puts the background one depth below the icon so it draws behind it; without an icon
            // the depth becomes -1.
            sprite.depth = iconDepth - 1;
        }
    }

    public void HideMissionComplete(UITweener tween)
    {
        // Playing the slide-in tween in reverse moves the banner back out.
        _missionHUDIn.Play(false);
        _showingMission = false;
        _missionHUDBounce.onFinished -= HideMissionComplete;
        _missionHUDIn.onFinished -= BounceHud;
    }

    public void Reset()
    {
        _showingMission = false;
        // Stops running tweens and rewinds the slide-in, so a show that interrupts an earlier one
        // starts from the beginning.
        _missionHUDIn.StopAllCoroutines();
        _missionHUDBounce.StopAllCoroutines();
        _missionHUDIn.Reset();
        _missionHUDBounce.onFinished -= HideMissionComplete;
        _missionHUDIn.onFinished -= BounceHud;
    }

    public void ShowMissionComplete()
    {
        Reset();
        _missionHUDIn.Play(true);
        _missionHUDIn.onFinished += BounceHud;
        _timer = _timerShowingMissionComplete;
        _showingMission = true;
        _bouncedBack = false;
        SoundController.Instance.PlaySFX("MissionCompleteIn");
    }

    public void UpdateMissionHud()
    {
        if (_showingMission)
        {
            _timer -= Time.deltaTime;
        }
        // The _bouncedBack flag makes the bounce back fire only once per show, even while the
        // timer stays at or below zero.
        if (_timer <= 0 && _showingMission && !_bouncedBack)
        {
            BunceBack();
        }
    }

    public void BounceHud(UITweener tween)
    {
        _missionHUDBounce.Reset();
        _missionHUDBounce.Play(true);
    }

    public void BunceBack()
    {
        _bouncedBack = true;
        _missionHUDBounce.Reset();
        _missionHUDBounce.Play(false);
        _missionHUDBounce.onFinished += HideMissionComplete;
        SoundController.Instance.PlaySFX("MissionCompleteOut");
    }

    #endregion
}
