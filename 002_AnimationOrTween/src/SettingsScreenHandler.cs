/*
 * Shows the saved music and sound-effect settings on two toggle buttons and returns to the
 * previous screen on Escape. Each toggle flips its setting, saves it at once, and starts or stops
 * the matching audio.
 */
using UnityEngine;

public class SettingsScreenHandler : MonoBehaviour
{
    public UIImageToggleButton _musicButton;
    public UIImageToggleButton _sfxButton;

    public SettingsScreenHandler()
    {
    }

    void Start()
    {
        _musicButton.Toggle(PlayerSaveUtil.Instance.MusicOn);
        _sfxButton.Toggle(PlayerSaveUtil.Instance.SFXOn);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }

    void Close()
    {
        ScreenFlowRecorder.Instance.GoBackALevel();
    }

    void ToggleSFX()
    {
        PlayerSaveUtil.Instance.SFXOn = !PlayerSaveUtil.Instance.SFXOn;
        PlayerSaveUtil.Instance.Save();
        if (PlayerSaveUtil.Instance.SFXOn)
        {
            // Playing a short sound when effects come back on lets the player hear the change at
            // once.
            SoundController.Instance.PlaySFX("CoinPickup");
        }
        else
        {
            SoundController.Instance.StopAllSFX();
        }
    }

    void ToggleMusic()
    {
        PlayerSaveUtil.Instance.MusicOn = !PlayerSaveUtil.Instance.MusicOn;
        PlayerSaveUtil.Instance.Save();
        if (PlayerSaveUtil.Instance.MusicOn)
        {
            SoundController.Instance.PlayBGM("BGMMenu");
        }
        else
        {
            SoundController.Instance.StopAllBGM();
        }
    }
}
