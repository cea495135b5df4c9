/*
 * Covers the in-run part of the game through GameRuntime and Engine. Each test starts a run in the
 * Main scene and advances simulated time with Engine.Run, Engine.Step or RunUntil. It then checks
 * state on singletons such as GameManager, MissionTracker, RewardTracker and the player's wallet.
 * Buttons and screens are driven by sending their message names with SendMessage. StartRunWith
 * edits a loaded mission asset before saving it as current, so a test can add objectives the
 * shipped data lacks. The small static properties re-read their singleton on every access, so they
 * follow whatever instance the current scene holds.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRuntime;

// The main run's second part: boosts, transformations, missions in the run, cut-ins, pause,
// tutorials and revive, in the Main scene as the program loads it.
public class InRunTests
{
    // A run after the first session (no movement tutorial), with these missions saved as current.
    static HeroController StartRun(bool invulnerable = false, params string[] missions)
    {
        // The returned data dir is handed to GameRuntime.StartRun below, so the preference and the
        // missions are written where the run will read them.
        string dir = GameRuntime.Start();
        // Set before the run starts; a fresh data dir without this gives the first-session hints,
        // as the tutorial test shows.
        PlayerPrefs.SetInt("FirstGameSession", 0);
        // With no missions given, the data dir's current missions are left as they are.
        if (missions.Length > 0) SaveMissions(missions);
        return GameRuntime.StartRun(dir, invulnerable);
    }

    // An invulnerable run with this mission of the game's data, changed as given, saved as current.
    static MissionInfo StartRunWith(string id, System.Action<MissionInfo> change)
    {
        GameRuntime.Start();
        PlayerPrefs.SetInt("FirstGameSession", 0);
        // The asset is edited before SaveMissions and the scene load, so the run tracks the
        // changed objectives; the caller gets the tracker's copy from Mission, not this loaded
        // object.
        change((MissionInfo)Resources.Load("Missions/" + id));
        SaveMissions(id);
        // Unlike StartRun, this path loads Main and taps start itself, stepping after each so the
        // load and the tap take effect before the next call.
        Engine.Load("Main");
        Engine.Step();
        GameUIManager.Instance.MainScreen.gameObject.SendMessage("TapToStart");
        Engine.Step();
        GameManager.Instance.Hero.SetInvulnerable(1000);
        return Mission(id);
    }

    /// <summary>
    /// First throws if the id is not among the current missions, which fails the test at the
    /// lookup.
    /// </summary>
    static MissionInfo Mission(string id) { return MissionTracker.Instance.CurrentMissions.First(m => m.MissionID == id); }
    static PlayerWallet Wallet { get { return PlayerSaveUtil.Instance.Wallet; } }
    static float Distance { get { return SceneBlockManager.Instance.Distance; } }
    static HUDHandler Hud { get { return GameUIManager.Instance.HUDPanel; } }
    /// <summary>
    /// The revive handler sits on the object GameManager keeps in _reviveScreen, not on a singleton
    /// of its own.
    /// </summary>
    static ReviveScreenHandler Revive { get { return GameManager.Instance._reviveScreen.GetComponent<ReviveScreenHandler>(); } }

    [Fact]
    public void AnOwnedHeadStartIsOfferedSpentOnceAndJumpsAhead()
    {
        HeroController hero = StartRun(missions: "UseHeadStart");
        // 2.2 seconds lets the start close-up finish and the boost panel begin sliding in.
        Engine.Run(2.2f);
        Assert.True(Hud.PowerUpPanel._leftAnimation.IsPlaying("PowerUpAnimInLeft"), "the boosts slide in");
        GameObject button = GameRuntime.Find("HeadStartButton");
        // The data dir holds exactly one head start, so the label starts at "1".
        Assert.Equal("1", button.GetComponent<PowerUpButtonHandler>()._quantityLabel.text);

        float before = Distance;
        // Sent twice on purpose: the wallet ends at 0, not -1, the label at "0" and the mission
        // count at 1, so the second press spends nothing.
        button.SendMessage("Activate");
        button.SendMessage("Activate");
        Assert.Equal(0, Wallet.GetBoostQuantity(BoostWalletInfo.BoostType.HeadStart));
        Assert.Equal("0", button.GetComponent<PowerUpButtonHandler>()._quantityLabel.text);
        // Using the plain head start also switches the super head start button to its off sprite.
        Assert.Equal("SuperHeadStartOff", GameRuntime.Find("SuperHeadStartButton").GetComponent<UISprite>().spriteName);
        Assert.Equal(1, Mission("UseHeadStart").ConsumeObjectives[0].Completed);

        // Eight seconds of head start must add more than 500 to the distance without the hero
        // dying, even though this run is not invulnerable.
        Engine.Run(8);
        Assert.True(Distance - before > 500, "the head start covers its distance");
        Assert.False(hero.Dead);
    }

    // Launched during the start close-up, the head start replaces it and its chained game entry.
    [Fact]
    public void AHeadStartDuringTheStartCloseUpReplacesItsChain()
    {
        StartRun(invulnerable: true);
        // Half a second in, the start close-up is still running.
        Engine.Run(0.5f);
        GameRuntime.Find("HeadStartButton").SendMessage("Activate");
        Engine.Run(2);
        // Two seconds later, neither the game entry the close-up would chain into nor the
        // head-start launch event is still active, and pausing is allowed again.
        Assert.False(GameRuntime.Find("GameEntry").activeSelf);
        Assert.False(GameRuntime.Find("HeadStartLaunchEvent").activeSelf);
        Assert.True(EventManager.Instance.AllowPause());
    }

    [Fact]
    public void EachConsumeObjectiveCountsItsOwnBoost()
    {
        // Keeps the shipped HeadStart objective at index 0 and adds a second one that counts a
        // single DoubleDamage use.
        MissionInfo mission = StartRunWith("UseHeadStart", m => m.ConsumeObjectives = new[] { m.ConsumeObjectives[0], new ConsumeMissionObjective
            { _type = MissionObjective.ObjectiveType.UseConsumable, _quantity = 1, _consumableType = BoostWalletInfo.BoostType.DoubleDamage } });
        Engine.Run(2.2f);
        GameRuntime.Find("HeadStartButton").SendMessage("Activate");
        // The head start counts only for the first objective, giving {1, 0}; the double damage
        // then fills the second, giving {1, 1}.
        Assert.Equal(new[] { 1, 0 }, mission.ConsumeObjectives.Select(o => o.Completed));
        GameRuntime.Find("DoubleDamageButton").SendMessage("Activate");
        Assert.Equal(new[] { 1, 1 }, mission.ConsumeObjectives.Select(o => o.Completed));
    }

    [Fact]
    public void CutInsHoldInputWorldAndHeroForTheirLength()
    {
        HeroController hero = StartRun(invulnerable: true);
        Engine.Run(2);
        GameRuntime.Find("DoubleDamageButton").SendMessage("Activate");
        // Distance is sampled right as the cut-in starts; for the next 0.8 seconds it must not
        // move while the hero is paused.
        float held = Distance;
        Engine.Run(0.8f);
        Assert.Equal(held, Distance);
        Assert.True(hero.Pause);
        Assert.True(Hud.DoubleDamageIcon.enabled);
        // The icon and the ×2 multiplier are already in effect during the cut-in, before play
        // resumes.
        Assert.Equal(2, hero.CurrentVehicle.GetComponent<VehicleShootBehavior>().CurrentDamageMultiplier);

        // After 1.2 seconds in total the hero is unpaused; half a second more must add over 2 to
        // the distance.
        Engine.Run(0.4f);
        Assert.False(hero.Pause);
        Engine.Run(0.5f);
        Assert.True(Distance > held + 2);
        // A one-second touch must move the vehicle past x = 1, showing input is accepted again
        // after the cut-in.
        Engine.Touch(600, 240, 1);
        Engine.Run(1);
        Assert.True(hero.CurrentVehicle.transform.position.x > 1, "input is back");
    }

    [Fact]
    public void ATransformationPickupSwitchesTheVehicleAndTheBarUntilItRunsOut()
    {
        HeroController hero = StartRun(invulnerable: true);
        // Waits up to 45 seconds for a transformation pickup to replace the base Vehicle as
        // CurrentVehicle.
        RunUntil(() => hero.CurrentVehicle != hero.Vehicle, 45);
        VehicleController vehicle = hero.CurrentVehicle;
        Assert.Contains(vehicle.name, new[] { "Mecha", "LawnMower" });
        Assert.True(vehicle.gameObject.activeSelf);
        // Only one vehicle is active at a time: the transformation shows and the base vehicle
        // hides.
        Assert.False(hero.Vehicle.gameObject.activeSelf);

        Engine.Run(1.5f);
        Assert.True(Hud.TransformationTimer.gameObject.activeSelf);
        // Waits up to 15 more seconds for the transformation to run out and the base vehicle to
        // come back.
        RunUntil(() => hero.CurrentVehicle == hero.Vehicle, 15);
        Assert.Equal(hero.Vehicle, hero.CurrentVehicle);
        Assert.True(hero.Vehicle.gameObject.activeSelf);
        Assert.False(vehicle.gameObject.activeSelf);
        // The timer bar hides one step after the vehicle swap, so it is checked only after this
        // step.
        Engine.Step();
        Assert.False(Hud.TransformationTimer.gameObject.activeSelf);
    }

    [Fact]
    public void HitsDrainTheTransformationAndKillsCountForTheMissionsVehicle()
    {
        // KillOnMecha and KillZombies are tracked side by side to show a kill on the mecha counts
        // only for the first.
        HeroController hero = StartRun(invulnerable: true, missions: new[] { "KillOnMecha", "KillZombies" });
        Engine.Run(1.5f);
        // Forced directly rather than waiting for a pickup; the HUD bar must be set up at once.
        hero.BeginTransformation(ContentEnums.HeroTransformationType.HeroTransformationMecha);
        Assert.Equal("Mecha", hero.CurrentVehicle.name);
        Assert.True(Hud.TransformationTimer.gameObject.activeSelf, "the bar is set up as it begins");
        Engine.Run(1.5f);
        // Baseline for the plain kill mission, compared at the end to prove the mecha kill did not
        // add to it.
        int basicKills = Mission("KillZombies").ZombieObjectives[0].Completed;
        UISlider bar = Hud.TransformationTimer.GetComponent<UISlider>();
        // By the assertion's own figures, 0.6 seconds of plain drain adds only 0.06 of ten
        // seconds, so rising past 0.15 needs the 0.2 taken by a hit.
        float elapsed = bar.sliderValue;

        // Takes the first active zombie more than 10 units ahead along z, away from the vehicle.
        ZombieController zombie = Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<ZombieController>())
            .First(z => z != null && z.transform.position.z > 10);
        // Moving the zombie onto the vehicle makes the next step register the collision.
        zombie.transform.position = hero.CurrentVehicle.transform.position;
        Engine.Step();
        Assert.False(zombie.gameObject.activeSelf, "the mecha smashes the zombie");
        Assert.False(hero.Dead);
        Engine.Run(0.6f);
        Assert.True(bar.sliderValue - elapsed > 0.15f, "a hit takes two of the ten seconds");
        // An active missile projectile shows the mecha is firing during this window.
        Assert.Contains(Engine.Objects, o => o.activeInHierarchy && o.GetComponent<ProjectileMissileBehavior>() != null);

        Assert.True(Mission("KillOnMecha").ZombieObjectives[0].Completed >= 1);
        Assert.Equal(basicKills, Mission("KillZombies").ZombieObjectives[0].Completed);
    }

    // The mecha tilts its root against the move, the mower yaws toward it.
    [Theory]
    [InlineData(ContentEnums.HeroTransformationType.HeroTransformationMecha, "RootTransform", -1)]
    [InlineData(ContentEnums.HeroTransformationType.HeroTransformationLawMower, "LawnMower", 1)]
    public void TransformationVehiclesSteerIntoTheirMove(ContentEnums.HeroTransformationType type, string turned, int sign)
    {
        HeroController hero = StartRun(invulnerable: true);
        Engine.Run(1.5f);
        Assert.DoesNotContain("Exception", Log(() =>
        {
            hero.BeginTransformation(type);
            Engine.Run(1.5f);
            Engine.Touch(600, 240, 1);
            Engine.Run(0.2f);
        }));
        // The rotation's y component must lean more than 0.05 to the expected side: sign -1 makes
        // the mecha root's value negative, sign 1 makes the mower's positive.
        Assert.True(sign * GameRuntime.Find(turned).transform.localRotation.y > 0.05f);
    }

    [Fact]
    public void AShieldTakesTheRunsFirstHitAndTheNextEndsTheRun()
    {
        // Not invulnerable, so the hits are real.
        HeroController hero = StartRun();
        // Gives the Girl hero one Shield upgrade level after the run has begun.
        Wallet.GetHeroOfType(HeroWalletInfo.HeroType.Girl).AddUpgradeOfType(HeroUpgrade.AttributeType.Shield, 1);
        // The first pass expects the shield to absorb the hit and show HeroHitEvent; the second
        // expects the same kind of hit to kill.
        foreach (bool dies in new[] { false, true })
        {
            // Each pass waits 2.5 seconds, then moves the nearest-ahead active zombie onto the
            // vehicle, as in the mecha test.
            Engine.Run(2.5f);
            Engine.Objects.Select(o => o.GetComponent<ZombieController>())
                .First(z => z != null && z.gameObject.activeInHierarchy && z.transform.position.z > 10).transform.position = hero.CurrentVehicle.transform.position;
            Engine.Step();
            Assert.Equal(dies, hero.Dead);
            Assert.Equal(!dies, GameRuntime.Find("HeroHitEvent").activeInHierarchy);
        }
    }

    [Fact]
    public void ADestroyedBarricadeCountsForTheObstacleMissionAndGivesItsPoints()
    {
        StartRun(invulnerable: true, missions: "DestroyBarricades");
        // Waits up to 5 seconds for a barricade to be spawned into the scene.
        RunUntil(() => GameObject.Find("Barricade") != null, 5);
        float points = RewardTracker.Instance.TotalPoints;

        // 100 damage is enough to destroy it; the mission count and the points update inside this
        // call, with no step needed.
        GameObject.Find("Barricade").GetComponent<DestructableObjectBehavior>().NotifyDamage(100);

        Assert.Equal(1, Mission("DestroyBarricades").ObstacleObjectives[0].Completed);
        // A barricade is worth exactly 50 points.
        Assert.Equal(points + 50, RewardTracker.Instance.TotalPoints);
    }

    [Fact]
    public void EachObstacleObjectiveMatchesItsOwnObstacle()
    {
        // The added objective targets the Barricade prefab; destroying one barricade must fill
        // both the generic and the specific objective.
        MissionInfo mission = StartRunWith("DestroyAnything", m => m.ObstacleObjectives = new[] { m.ObstacleObjectives[0], new ObstacleMissionObjective
            { _type = MissionObjective.ObjectiveType.DestroyObstacle, _quantity = 1, _obstacleOfMission = (GameObject)Resources.Load("Props/Barricade") } });
        RunUntil(() => GameObject.Find("Barricade") != null, 5);
        GameObject.Find("Barricade").GetComponent<DestructableObjectBehavior>().NotifyDamage(100);
        Assert.Equal(new[] { 1, 1 }, mission.ObstacleObjectives.Select(o => o.Completed));
    }

    [Fact]
    public void ACompletedMissionShowsItsBannerAndThePauseScreenTheProgress()
    {
        StartRun(invulnerable: true);
        // RunMeters is expected to be the first mission this run completes, within 20 seconds.
        RunUntil(() => RewardTracker.Instance.MissisonsCompletedThisRun.Count > 0, 20);
        // The list is cast, as its items are not typed as MissionInfo.
        Assert.Equal("RunMeters", ((MissionInfo)RewardTracker.Instance.MissisonsCompletedThisRun[0]).MissionID);
        MissionHudHandler banner = Hud.MissionHandler;
        Assert.True(banner._missionHUDIn.enabled, "the banner slides in");
        // The banner's icon slot holds an instantiated MissionIcon clone.
        Assert.Equal("MissionIcon(Clone)", banner._missionIcon.GetChild(0).name);
        // Completion is looked up by each mission's Indice.
        Assert.True(RewardTracker.Instance.HasCompletedMission(Mission("RunMeters").Indice));
        Assert.False(RewardTracker.Instance.HasCompletedMission(Mission("KillZombies").Indice));

        Hud.gameObject.SendMessage("PauseGame");
        Engine.Step();
        // The inspectors come in child order; here index 0 is KillZombies, 1 is RunMeters and 2 is
        // the coin mission.
        var inspectors = GameManager.Instance._pauseScreen.GetComponentsInChildren<PauseMissionInspector>();
        // A completed mission shows the localized "completed" text in place of its description.
        Assert.Equal(LocaleManager.GetString("completed"), inspectors[1]._description.text);
        Assert.Equal(Mission("KillZombies").GetProgressString(), inspectors[0]._progress.text);
        Assert.Equal("Collect 20 coins", inspectors[2]._description.text);
    }

    [Fact]
    public void AMissionWithANoKillObjectiveIsJudgedAtTheEndOfTheRun()
    {
        // Replaces the generic objectives with a single 10-mile run; the mission's zombie
        // objective is the no-kill condition.
        MissionInfo mission = StartRunWith("NoKills", m => m.Objectives = new[] { new GenericMissionObjective
            { _type = MissionObjective.ObjectiveType.RunMiles, _quantity = 10 } });
        // Reaching 10 miles with no kills still leaves the mission incomplete, since the no-kill
        // part is judged only when the run ends.
        RunUntil(() => mission.Objectives[0].Completed == 10, 10);
        Assert.Equal(0, mission.ZombieObjectives[0].Completed);
        Assert.False(mission.IsCompleted);

        // After a kill, finishing the session must neither complete the mission nor list it as
        // completed this run.
        RunUntil(() => mission.ZombieObjectives[0].Completed > 0, 20);
        GameManager.Instance.FinishSession();
        Assert.False(mission.IsCompleted);
        Assert.DoesNotContain(mission, RewardTracker.Instance.MissisonsCompletedThisRun.Cast<MissionInfo>());
    }

    [Fact]
    public void TheRunStartsWithTheCloseUpAQuitCancelsTheCutInAndSignInStartsOnce()
    {
        // The log is captured from the very start, so the sign-in message from loading is counted.
        string log = Log(() => StartRun());
        Assert.True(GameRuntime.Find("StartCloseup").activeSelf);
        // About 1.1 seconds in, the close-up has handed over to the game entry.
        Engine.Run(1.1f);
        Assert.True(GameRuntime.Find("GameEntry").activeSelf, "the close-up chains into the game entry");

        Hud.gameObject.SendMessage("PauseGame");
        // Quitting from pause deactivates the game entry at once, in the same call.
        GameManager.Instance._pauseScreen.SendMessage("Quit");
        Assert.False(GameRuntime.Find("GameEntry").activeSelf);
        log += Log(() => Engine.Run(2f));
        Assert.True(GameManager.Instance.IsOnTapToStart());
        // Exactly one authentication message across the first load and the return to tap-to-start
        // shows sign-in does not start again.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, "PlayServices will authenticate"));
    }

    [Fact]
    public void PauseHoldsTheRunAndResumeCountsDownFirst()
    {
        StartRun(invulnerable: true);
        Engine.Run(3);
        Hud.gameObject.SendMessage("PauseGame");
        GameObject screen = GameRuntime.Find("PauseScreenHandler");
        Assert.NotNull(screen);
        float held = Distance;
        Engine.Run(2);
        Assert.Equal(held, Distance);
        // Pause freezes the world through timeScale 0, so two seconds of engine time add no
        // distance.
        Assert.Equal(0f, Time.timeScale);

        screen.SendMessage("Resume");
        // Resume first runs a countdown; once the game is running again the label shows the
        // localized Go text and timeScale is back at 1.
        RunUntil(() => GameManager.Instance.IsGameRunning(), 10);
        Assert.Equal(LocaleManager.GetString("CountDownGo"), screen.GetComponent<PauseScreenHandler>()._timerCountDownLabel.text);
        Assert.Equal(1f, Time.timeScale);
        Engine.Run(1.2f);
        // The pause screen hides 1.2 seconds after the countdown ends, and the run moves on by
        // more than 5.
        Assert.False(screen.activeSelf);
        Assert.True(Distance > held + 5);

        // A second pause quits to Main.
        Hud.gameObject.SendMessage("PauseGame");
        screen.SendMessage("Quit");
        // Quitting restores timeScale to 1 before leaving, so the next scene does not load frozen.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GameManager.Instance.IsGameRunning());
        Assert.True(ScreenFlowRecorder.Instance.LoadingScene);
    }

    [Fact]
    public void TutorialsOfTheFirstTwoSessionsAreShownAndSaved()
    {
        // A fresh data dir with no FirstGameSession preference makes this the first session.
        string data = GameRuntime.NewDataDir();
        GameRuntime.StartRun(data, invulnerable: true);
        Engine.Run(3.2f);
        Assert.False(Hud.PowerUpPanel._leftAnimation.isPlaying, "no boosts in the first session");
        Assert.True(GameRuntime.Find("MovementHint").activeSelf);

        // A half-second touch moves the hero, which ends the movement hint and leads to the combo
        // hint.
        Engine.Touch(400, 240, 0.5f);
        RunUntil(() => GameRuntime.Find("ComboHint").activeSelf, 8);
        Assert.False(GameRuntime.Find("MovementHint").activeSelf);
        Assert.False(GameManager.Instance.IsGameRunning());
        // The combo hint pauses the game with timeScale 0 until it is dismissed.
        Assert.Equal(0f, Time.timeScale);
        Hud.Tutorial.SendMessage("StopComboTutorial");
        RunUntil(() => GameManager.Instance.IsGameRunning(), 3);
        Assert.True(GameManager.Instance.IsGameRunning());
        Assert.False(GameRuntime.Find("ComboHint").activeSelf);
        GameManager.Instance.QuitGame();
        // Quitting the first session saves FirstGameSession as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("FirstGameSession"));

        // Same data dir, so the second session reads the saved flag and shows the head start hint.
        GameRuntime.StartRun(data);
        Engine.Run(3.2f);
        Assert.True(GameRuntime.Find("HeadStartHint").activeSelf);
        GameRuntime.Find("HeadStartButton").SendMessage("Activate");
        Assert.False(Hud.Tutorial.gameObject.activeSelf);
        // Using the head start closes the tutorial and clears the second-session flag.
        Assert.False(PlayerSaveUtil.Instance.SecondGameSession);
    }

    [Fact]
    public void TheMissionsScreenTutorialIsShownTheFirstTimeOnly()
    {
        string data = GameRuntime.NewDataDir();
        GameRuntime.Start("Main", data);
        Engine.Step();
        GameUIManager.Instance.MainScreen.gameObject.SendMessage("OpenMissionsScreen");
        // Opening the missions screen the first time shows the tutorial hand and freezes time.
        Engine.Run(3);
        Assert.True(GameRuntime.Find("TutorialHand").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        GameRuntime.Find("TutorialOk").SendMessage("OnClick");
        Engine.Run(1);
        Assert.False(GameRuntime.Find("TutorialHand").activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // Restarting on the same data dir shows the saved tutorial flag suppresses the hand.
        GameRuntime.Start("CompleteMissionsScene", data);
        Engine.Run(1);
        Assert.False(GameRuntime.Find("TutorialHand").activeSelf);
    }

    [Fact]
    public void DeathOffersTheReviveAndABoostPaysItOnce()
    {
        HeroController hero = StartRun();
        // Not invulnerable, so the hero is expected to die within 30 seconds; one step more shows
        // the vehicle explosion.
        RunUntil(() => hero.Dead, 30);
        Engine.Step();
        Assert.True(GameRuntime.Find("VehicleExplosion").activeInHierarchy);
        Engine.Run(2.5f);
        Assert.True(Revive.gameObject.activeSelf);
        Assert.Equal("500", Revive._reviveCostLabel.text);
        // At 500 coins the revive screen offers the sponsor video first.
        Assert.True(GameRuntime.Find("SponsorRevive").activeSelf, "the sponsor video is offered first");

        // Pressed twice, yet the single revive boost is spent once and the coins stay at 100: the
        // first press revives and closes the screen.
        Revive.ScreenRevivePressed();
        Revive.ScreenRevivePressed();
        Assert.Equal(0, Wallet.GetBoostQuantity(BoostWalletInfo.BoostType.Revive));
        Assert.Equal(100, Wallet.PlayerCurrency);
        Assert.False(hero.Dead);
        Assert.False(Revive.gameObject.activeSelf);
        // The revived vehicle's collider is a trigger, which keeps the hero from being hit right
        // away.
        Assert.True(hero.CurrentVehicle.collider.isTrigger, "invulnerable for a moment");
        float revived = Distance;
        Engine.Run(2);
        Assert.True(GameManager.Instance.IsGameRunning());
        Assert.True(Distance > revived + 5);
    }

    [Fact]
    public void CoinsPayTheReviveOutOfTheWalletAndTheRunsCoinsAsTheScreenCountsThem()
    {
        HeroController hero = StartRun();
        // Spending the only revive boost forces the revive to be paid in coins.
        Wallet.ConsumeBoost(BoostWalletInfo.BoostType.Revive, 1);
        RunUntil(() => hero.Dead, 30);
        int coins = RewardTracker.Instance.AmountOfCoinGained;
        Assert.True(coins > 0);
        // The label adds the wallet to the run's coins; e.g. with 37 coins gained, the wallet is
        // set to 463 and the label reads 500.
        Wallet.PlayerCurrency = 500 - coins;
        Engine.Run(2.5f);
        Assert.Equal("500", Revive._playerCurrencyLabel.text);

        Revive.ScreenRevivePressed();
        Assert.False(hero.Dead);
        // The 500 cost comes out of the wallet: continuing the example, 463 - 500 leaves -37,
        // which is -coins.
        Assert.Equal(-coins, Wallet.PlayerCurrency);
    }

    [Fact]
    public void AnUnlockedMediaBrixVideoPlaysOnTheReviveScreenAndRevivesOnce()
    {
        // From the splash, which starts the ad networks before Main.
        GameRuntime.Start();
        PlayerPrefs.SetInt("FirstGameSession", 0);
        Engine.Load("Splash");
        RunUntil(() => GameManager.Instance != null, 5);
        Engine.Step();
        GameUIManager.Instance.MainScreen.gameObject.SendMessage("TapToStart");
        HeroController hero = GameManager.Instance.Hero;
        // Once the MediaBrix revive is unlocked, the first death revives within 5 seconds without
        // any press.
        AdsManager.Instance.gameObject.SendMessage("UnlockMediaBrixRevive");
        RunUntil(() => hero.Dead, 30);
        RunUntil(() => !hero.Dead, 5);
        Assert.False(hero.Dead);

        // The second death stays final four seconds later: the video revive works once per run.
        RunUntil(() => hero.Dead, 30);
        Engine.Run(4);
        Assert.True(hero.Dead);
    }

    [Fact]
    public void ASponsorVideoRevivesOnceThenTooFewCoinsAskForAnUpsellAndEnoughPay()
    {
        HeroController hero = StartRun();
        Wallet.ConsumeBoost(BoostWalletInfo.BoostType.Revive, 1);
        RunUntil(() => hero.Dead, 30);
        Engine.Run(2.5f);
        // The sponsor video revives the hero and marks the sponsor as used for this session.
        Revive.SecondSponsorReviveClicked();
        Engine.Run(0.2f);
        Assert.False(hero.Dead);
        Assert.True(Revive.SponsorUsedOnThisGameSession);

        RunUntil(() => hero.Dead, 30);
        Engine.Run(2.5f);
        // On the second death the sponsor option is gone and only the paid revive remains.
        Assert.False(GameRuntime.Find("SponsorRevive").activeSelf);
        Assert.True(GameRuntime.Find("Revive").activeSelf);
        // With 100 coins against a 500 cost, the press opens the upsell popup instead of reviving.
        Revive.ScreenRevivePressed();
        Engine.Step();
        Assert.True(GameRuntime.Find("UpsellPopupController").activeInHierarchy);
        string timer = Revive._timmerLabel.text;
        Engine.Run(3);
        // The revive countdown holds still while the upsell is open, and the hero stays dead with
        // the coins untouched.
        Assert.Equal(timer, Revive._timmerLabel.text);
        Assert.True(hero.Dead);
        Assert.Equal(100, Wallet.PlayerCurrency);

        // The upsell closed, enough coins pay the revive.
        Revive.IAPFailed("closed");
        // After the upsell closes, 600 coins pay the 500 revive and leave 100.
        Wallet.PlayerCurrency = 600;
        Revive.ScreenRevivePressed();
        Assert.False(hero.Dead);
        Assert.Equal(100, Wallet.PlayerCurrency);
    }
}
