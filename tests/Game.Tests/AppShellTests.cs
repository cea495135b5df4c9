/*
 * Drives the real Main scene frame by frame and checks the app-wide services it reaches: the scene
 * recorder's door-and-hint transition, its refusal of overlapping requests, the back history, the
 * saved usage time, the settings toggles and the sound banks. Each test begins with StartMain,
 * which resets the runtime and its static state on a new data folder unless one is passed. Timing
 * rests on Engine.Run seconds: the asserts expect the doors shut within 0.6 s and the new scene
 * open within 2 s, so these waits must grow if the transition is made slower.
 */
using UnityEngine;
using Xunit;

// Scene changes through the doors, going back, the settings screen and the sound controller.
public class AppShellTests
{
    static ScreenFlowRecorder Flow { get { return ScreenFlowRecorder.Instance; } }

    /// <summary>
    /// Returns the data folder actually used (a new one when null), so a later call with it starts
    /// again on the same saved prefs; the single Step lets the scene's objects run their first
    /// frame.
    /// </summary>
    static string StartMain(string dataDir = null)
    {
        dataDir = GameRuntime.Start("Main", dataDir);
        Engine.Step();
        return dataDir;
    }

    static void GoToSettings()
    {
        // The 2 s run covers the whole door transition before the loaded scene name is checked.
        GameRuntime.Find<MainScreenHandler>().SendMessage("OpenSettingsScreen");
        Engine.Run(2f);
        Assert.Equal("SettingsScene", Application.loadedLevelName);
    }

    static AudioSource Sound(string name)
    {
        // Sounds are instantiated under the controller's root, and Unity names an instantiated
        // copy with a "(Clone)" suffix, so the lookup adds it; a missing child makes Find return
        // null and GetComponent throw.
        return SoundController.Instance._soundObjectRoot.Find(name + "(Clone)").GetComponent<AudioSource>();
    }

    static void Tap(string button)
    {
        // Press down, press up, then click, in the order the UI sends them for a real tap, so a
        // handler listening on any of the three sees it.
        GameObject go = GameRuntime.Find(button);
        go.SendMessage("OnPress", true);
        go.SendMessage("OnPress", false);
        go.SendMessage("OnClick");
    }

    [Fact]
    public void GoToLevelClosesTheDoorsShowsAHintLoadsAndOpensAgain()
    {
        StartMain();
        Flow.GoToLevel("SettingsScene");
        CameraTransitionController doors = CameraTransitionController.Instance();
        Assert.True(Sound("LoadingDoors").isPlaying);

        // At 0.6 s the doors are shut but the old scene is still loaded; that is when exactly one
        // hint and its background must be showing.
        Engine.Run(0.6f);
        HintTransitionController hints = HintTransitionController.Instance();
        Assert.True(doors.DoorsClosed);
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.Single(hints._hints, h => h.Text.activeSelf && h.Sprite.activeSelf);
        Assert.True(hints._hintBg.activeSelf);

        // 0.6 + 1.4 = 2 s in all: the new scene is loaded, the first gate is back at its start
        // position, the hints are hidden and the recorder is idle again.
        Engine.Run(1.4f);
        Assert.Equal("SettingsScene", Application.loadedLevelName);
        Assert.False(doors.DoorsClosed);
        Assert.Equal(doors._gatePosition1.from, doors._gatePosition1.transform.localPosition);
        Assert.DoesNotContain(hints._hints, h => h.Text.activeSelf);
        Assert.False(Flow.LoadingScene);
    }

    [Fact]
    public void ARequestDuringASceneChangeIsIgnored()
    {
        StartMain();
        Flow.GoToLevel("SettingsScene");
        // Midway through the change, a second GoToLevel and a back request must both be dropped,
        // so after 2 s the first target is the loaded scene.
        Engine.Run(0.3f);
        Flow.GoToLevel("Splash");
        Flow.GoBackALevel();
        Engine.Run(2f);
        Assert.Equal("SettingsScene", Application.loadedLevelName);
    }

    [Fact]
    public void AQueuedMediaBrixAdIsShownWhileTheDoorsAreClosed()
    {
        StartMain();
        Engine.Step(); // MediaBrix answers its start
        Flow.PlaceMediabrixAdsInLoading(MediaBrixAdManager.MediaBrixAdType.Flex);
        Flow.GoToLevel("SettingsScene");
        // The ad's log line must come before the scene's load line, so the ad is shown while the
        // doors cover the change, and the scene must still load exactly once.
        string log = GameRuntime.Log(() => Engine.Run(2f));
        Assert.InRange(log.IndexOf("MediaBrix: showing ad"), 0, log.IndexOf("Loaded scene SettingsScene"));
        Assert.Single(log.Split('\n'), l => l.StartsWith("Loaded scene SettingsScene"));
        Assert.False(Flow.LoadingScene);
    }

    [Fact]
    public void EscapeOnTheSettingsScreenGoesBackToMain()
    {
        StartMain();
        GoToSettings();
        Engine.PressKey(KeyCode.Escape);
        // One Step lets the key be handled before the 2 s transition back to Main.
        Engine.Step();
        Engine.Run(2f);
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.False(Flow.LoadingScene);
    }

    [Fact]
    public void BackWithOnlyOneSceneSeenGoesToTheFirstScene()
    {
        StartMain();
        // With no earlier scene in the history, back falls to the first scene, Splash, and logs
        // that fact.
        string log = GameRuntime.Log(() => { Flow.GoBackALevel(); Engine.Run(1.5f); });
        Assert.Contains("only one lvl was loaded", log);
        Assert.Equal("Splash", Application.loadedLevelName);
    }

    [Fact]
    public void TheSavedUsageTimeCountsEachMinuteOnceOverScenesAndQuit()
    {
        StartMain();
        Engine.Run(3f);
        GoToSettings();
        Engine.PressKey(KeyCode.Escape);
        Engine.Run(2f);
        Application.Quit();
        // The saved minutes must equal real time elapsed divided by 60 to 3 decimals (330 s would
        // store 5.5); a span counted twice across the scene changes or the quit would break the
        // match.
        Assert.Equal(Time.realtimeSinceStartup / 60, PlayerPrefs.GetFloat("TotalTimeOfAppUsage"), 3);
    }

    [Fact]
    public void SettingsTogglesSaveTheChoiceSwitchTheSoundAndShowIt()
    {
        string dataDir = StartMain();
        GoToSettings();
        UISprite musicIcon = GameRuntime.Find("MusicButton").GetComponent<UIImageToggleButton>().target;
        Assert.Equal("MusicOn", musicIcon.spriteName);

        Tap("MusicButton");
        Assert.False(PlayerSaveUtil.Instance.MusicOn);
        Assert.Equal("MusicOff", musicIcon.spriteName);
        // The default of 1 makes this fail if the key was never written.
        Assert.Equal(0, PlayerPrefs.GetInt("MusicOn", 1));
        Tap("MusicButton");
        // Turning music back on starts the menu track at once.
        Assert.True(Sound("BGMMenu").isPlaying);
        Assert.Equal("MusicOn", musicIcon.spriteName);
        Tap("MusicButton");
        Assert.False(Sound("BGMMenu").isPlaying);

        Tap("SFXButton");
        Assert.Equal(0, PlayerPrefs.GetInt("SFXOn", 1));
        Tap("SFXButton");
        // Turning SFX back on plays a coin sound as feedback.
        Assert.True(Sound("CoinPickup").isPlaying);

        // Three music taps left it off (off, on, off) and two SFX taps left it on; the restart on
        // the same folder must read both back.
        StartMain(dataDir);
        GoToSettings();
        Assert.False(PlayerSaveUtil.Instance.MusicOn);
        Assert.Equal("MusicOff", GameRuntime.Find("MusicButton").GetComponent<UIImageToggleButton>().target.spriteName);
        Assert.Equal("SFXOn", GameRuntime.Find("SFXButton").GetComponent<UIImageToggleButton>().target.spriteName);
    }

    [Fact]
    public void SoundControllerPlaysStopsAndSetsTheVolumeOfItsBanks()
    {
        StartMain();
        SoundController sounds = SoundController.Instance;
        sounds.PlaySFX("MoneySpent");
        sounds.PlayBGM("BGMIngame");
        Assert.True(Sound("MoneySpent").isPlaying && Sound("BGMIngame").isPlaying);
        // Volume is set on the whole bank, checked here on one SFX and one BGM already playing.
        sounds.SetSFXVolume(0.5f);
        sounds.SetBGMVolume(0.2f);
        Assert.Equal(0.5f, Sound("MoneySpent").volume);
        Assert.Equal(0.2f, Sound("BGMIngame").volume);
        sounds.StopSFX("MoneySpent");
        sounds.StopBGM("BGMIngame");
        Assert.False(Sound("MoneySpent").isPlaying || Sound("BGMIngame").isPlaying);
    }

    [Fact]
    public void ASoundIsNotPlayedWhileItsKindIsOffOrItsNameUnknown()
    {
        StartMain();
        // BGM is stopped first so the menu track that started with Main is not already playing
        // when the check runs.
        SoundController.Instance.StopAllBGM();
        PlayerSaveUtil.Instance.SFXOn = false;
        PlayerSaveUtil.Instance.MusicOn = false;
        SoundController.Instance.PlaySFX("LevelUp");
        SoundController.Instance.PlayBGM("BGMMenu");
        Assert.False(Sound("LevelUp").isPlaying || Sound("BGMMenu").isPlaying);

        PlayerSaveUtil.Instance.SFXOn = true;
        // SFX is on again so that the unknown name, not the off switch, is what stops the sound;
        // it is only logged.
        string log = GameRuntime.Log(() => SoundController.Instance.PlaySFX("NoSuchSound"));
        Assert.Contains("Error: trying to play this sound NoSuchSound", log);
    }
}
