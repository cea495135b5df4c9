/*
 * Plays the main run in the Main scene through simulated frames, touches and direct calls on its
 * components, then checks the road, vehicle, pools, trackers and saved values. StartRun comes from
 * GameRuntime; it takes an invulnerable flag so a test can run long without dying, and it returns
 * the hero. RunUntil takes a condition and a time limit in seconds. Live collects components only
 * from active objects, so disabled pooled objects count as gone. A test that needs a saved setting
 * writes it to PlayerPrefs on a started data folder and then passes that folder to StartRun.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRuntime;

// The main run in the Main scene: tap to start, the road, steering and guns, zombies, coins, the
// HUD and game over.
public class RunTests
{
    static List<T> Live<T>() where T : Component
    {
        // Inactive objects are filtered out before GetComponent, so a killed, pooled zombie no
        // longer appears.
        return Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null).ToList();
    }

    [Fact]
    public void TapToStartBeginsTheRun()
    {
        GameRuntime.Start("Main");
        Engine.Run(1);
        Assert.True(GameManager.Instance.IsOnTapToStart());
        Assert.False(GameManager.Instance.IsGameRunning());
        // Before the tap the road has not moved.
        Assert.Equal(0f, SceneBlockManager.Instance.Distance);

        GameUIManager.Instance.MainScreen.gameObject.SendMessage("TapToStart");
        Engine.Step();
        // This start is called while the run is already going. The session count still reading 1
        // shows that the second start is ignored.
        GameManager.Instance.StartGame(); // a second start while running is ignored

        Assert.True(GameManager.Instance.IsGameRunning());
        Assert.False(GameUIManager.Instance.MainScreen.gameObject.activeSelf);
        Assert.Equal(1, PlayerSaveUtil.Instance.NumberOfGameSession);
        Assert.Equal(1, RewardTracker.Instance.CurrentComboMultiplier);
        Assert.Equal(3, MissionTracker.Instance.CurrentMissions.Length);
    }

    [Fact]
    public void RoadKeepsBlocksAheadAndSpeedsUp()
    {
        StartRun(invulnerable: true);
        Engine.Run(2);
        float before = SceneBlockManager.Instance.Distance;
        Engine.Run(1);
        // The distance covered in this one second stands for the starting speed.
        float firstSpeed = SceneBlockManager.Instance.Distance - before;

        Engine.Run(12);
        var blocks = GameObject.Find("SceneBlocks").transform.Cast<Transform>().Select(t => t.position.z).ToList();
        Assert.True(blocks.Max() + 17 >= 120, "the road reaches the view distance");
        Assert.True(blocks.Min() + 17 >= -40, "blocks behind are removed");
        // The tracker's distance stays within one unit of the road's distance.
        Assert.InRange(SceneBlockManager.Instance.Distance - RewardTracker.Instance.DistanceRan, 0, 1);

        before = SceneBlockManager.Instance.Distance;
        Engine.Run(1);
        // Twelve seconds later, one second must cover more than one unit beyond the first measure.
        Assert.True(SceneBlockManager.Instance.Distance - before > firstSpeed + 1, "the speed ramps up");
        Assert.NotEmpty(Live<ZombieController>());
        Assert.NotEmpty(Live<CollectibleController>());
    }

    [Fact]
    public void TouchSteersTheVehicleAndItsGunsFire()
    {
        HeroController hero = StartRun();
        Engine.Run(2.5f);
        // A touch at 600 steers to the lane at x 2.5 and a touch at 200 steers to -2.5. Positions
        // are compared to one decimal place.
        Engine.Touch(600, 240, 1);
        Engine.Run(1);
        Assert.Equal(2.5f, hero.CurrentVehicle.transform.position.x, 1);

        Engine.Touch(200, 240, 1);
        Engine.Run(1);
        Assert.Equal(-2.5f, hero.CurrentVehicle.transform.position.x, 1);
        // At least one bullet has gone more than 2 units ahead, so the guns fired.
        Assert.Contains(Live<ProjectileBulletBehavior>(), b => b.transform.position.z > 2);
    }

    // Santa's beam burns what it overlaps: a zombie that has left it is burnt no more.
    [Fact]
    public void TheBeamBurnsOnlyWhatItStillOverlaps()
    {
        string dir = GameRuntime.Start();
        // The hero choice is saved before StartRun reuses the same folder.
        PlayerPrefs.SetInt("PlayerSelectedHero", (int)HeroWalletInfo.HeroType.Santa);
        HeroController hero = StartRun(dir, invulnerable: true);
        Engine.Run(2.5f);
        ZombieController zombie = Live<ZombieController>().First(z => z.transform.position.z > 25);
        // The zombie sits 5 units ahead of the vehicle, inside the beam, for one frame, then moves
        // 9 units to the side, out of it.
        zombie.transform.position = hero.CurrentVehicle.transform.position + new Vector3(0, 0, 5);
        Engine.Step();
        zombie.transform.position += new Vector3(9, 0, 0);
        Engine.Run(1);
        Assert.True(zombie.gameObject.activeSelf);
        // It is still alive after a second outside the beam, so only the overlapping frame hurt
        // it.
        Assert.True(zombie.GetComponent<DestructableObjectBehavior>().HitPoints > 0);
    }

    [Fact]
    public void ZombiesAreShotAndTheirKillsCounted()
    {
        StartRun(invulnerable: true);
        Engine.Run(10);

        RewardTracker tracker = RewardTracker.Instance;
        Assert.True(tracker.AmountOfZombiesKilled > 0);
        Assert.True(tracker.TotalPoints > 0);
        MissionInfo kills = MissionTracker.Instance.CurrentMissions.First(m => m.MissionID == "KillZombies");
        // The kill mission's objective stops at 5, so its count equals the kills, capped at 5.
        Assert.Equal(System.Math.Min(5, tracker.AmountOfZombiesKilled), kills.ZombieObjectives[0].Completed);
    }

    [Fact]
    public void ZombieDeathIsCountedOnceAndThePoolReusesIt()
    {
        StartRun(invulnerable: true);
        RunUntil(() => Live<ZombieWandererBehavior>().Count > 0, 10);
        ZombieController zombie = Live<ZombieWandererBehavior>()[0].GetComponent<ZombieController>();
        var destructable = zombie.GetComponent<DestructableObjectBehavior>();
        int killed = RewardTracker.Instance.AmountOfZombiesKilled;

        // The second blow lands on a zombie that is already dead. The kill count rising by only
        // one proves it is not counted twice.
        destructable.NotifyDamage(100);
        destructable.NotifyDamage(100);

        Assert.Equal(killed + 1, RewardTracker.Instance.AmountOfZombiesKilled);
        Assert.False(zombie.gameObject.activeSelf);

        // Four are allocated: four spawns take them all, the killed one whole again, a fifth finds none.
        var element = ((LevelDesignWord)Resources.Load("Levels/Words/Word1")).WandererElements[0];
        for (int i = 0; i < 5; i++) ZombieManager.Instance.SpawnZombie(element, 10, true);
        Engine.Step();
        var wanderers = Live<ZombieWandererBehavior>();
        Assert.Equal(4, wanderers.Count);
        Assert.Contains(zombie.gameObject, wanderers.Select(w => w.gameObject));
        // The reused zombie comes back with full hit points and can be hit again.
        Assert.Equal(destructable.HitPointsMax, destructable.HitPoints);
        Assert.True(destructable.Hittable);
    }

    // A player of level 3 reaches x4; a new level starts a tenth of the way, so it takes two kills too.
    [Fact]
    public void EachComboLevelTakesTwoKills()
    {
        string dir = GameRuntime.Start();
        // The XP is saved before StartRun reuses the folder.
        PlayerPrefs.SetInt("PlayerXp", 300);
        StartRun(dir, invulnerable: true);
        Engine.Run(0.5f);
        var zombies = Live<ZombieController>();
        // Half a second in, exactly four zombies are live, so all four kills happen at once.
        Assert.Equal(4, zombies.Count);
        foreach (ZombieController zombie in zombies) zombie.GetComponent<DestructableObjectBehavior>().NotifyDamage(100);
        // Four kills at two per level: the multiplier goes from 1 to 2 after the second kill and
        // to 3 after the fourth.
        Assert.Equal(3, RewardTracker.Instance.CurrentComboMultiplier);
    }

    [Fact]
    public void CoinsFlyToTheVehicleAndCount()
    {
        HeroController hero = StartRun(invulnerable: true);
        Engine.Run(2.2f);
        Engine.Touch(600, 240, 1);
        Engine.Run(5);

        // After 5 seconds in the right lane the vehicle is still at x 2.5.
        Assert.Equal(2.5f, hero.CurrentVehicle.transform.position.x, 1);
        Assert.True(RewardTracker.Instance.AmountOfCoinGained > 0, "coins in the middle lane are pulled in by the magnet");
        // Each gained coin adds one collection record, so the two counts match.
        Assert.Equal(RewardTracker.Instance.AmountOfCoinGained, RewardTracker.Instance.CoinCollectionInfo.Count);
    }

    // The Lambretta's magnet (Main reloaded, its road opening with a coin near the hero) and Santa's beam.
    [Theory]
    [InlineData(HeroWalletInfo.HeroType.Girl)]
    [InlineData(HeroWalletInfo.HeroType.Santa)]
    public void NothingIsCollectedBeforeTheTap(HeroWalletInfo.HeroType type)
    {
        string dir = GameRuntime.Start();
        PlayerPrefs.SetInt("PlayerSelectedHero", (int)type);
        StartRun(dir, invulnerable: true);
        Engine.Run(3);
        // Main is reloaded after a run. The log is captured to check that nothing throws and no
        // pickup sound plays before the tap.
        string log = Log(() => { Engine.Load("Main"); Engine.Run(3); });
        Assert.DoesNotContain("Exception", log);
        Assert.DoesNotContain("CoinPickup plays", log);

        GameUIManager.Instance.MainScreen.gameObject.SendMessage("TapToStart");
        // After the tap a pickup sound plays within 3 seconds, so collection waited for the tap.
        Assert.Contains("CoinPickup plays", Log(() => Engine.Run(3)));
    }

    // A coin passing 9 units to the side is out of the first level's reach and within the last's.
    [Theory]
    [InlineData(0, false)]
    [InlineData(3, true)]
    public void EachMagnetLevelReachesFurther(int level, bool pulled)
    {
        string dir = GameRuntime.Start();
        PlayerPrefs.SetInt("HeroUpgradeGirlMagnet", level);
        HeroController hero = StartRun(dir, invulnerable: true);
        Engine.Run(1.5f);
        // The vehicle's current magnet value equals the range table entry for the saved upgrade.
        Assert.Equal(hero.CurrentVehicle.MagnetRanges[level], hero.CurrentVehicle.CurrentMagnetLevel);
        CollectibleCoinBehavior coin = Live<CollectibleCoinBehavior>().First(c => c.transform.position.z > 10);
        // The coin is set 9 units to the side. Pulled means it has moved inside x 8 after a
        // second.
        coin.transform.position = hero.CurrentVehicle.transform.position + new Vector3(9, 0, 0);
        Engine.Run(1);
        Assert.Equal(pulled, coin.transform.position.x < 8);
    }

    [Fact]
    public void ALongRunEntersADistrictAndCountsItsRide()
    {
        StartRun(invulnerable: true);
        AchievementDatabase achievements = AchievementManager.Instance.AchievementList;
        System.Func<int> rides = () => achievements.FindAchievement("AvenueRider").GetTrigger("rideAvenue").Count
            + achievements.FindAchievement("BronxRider").GetTrigger("rideBronx").Count;
        // The run is given up to 60 seconds for a district ride. Exactly one ride counted across
        // both districts shows a ride counts once.
        RunUntil(() => rides() > 0, 60);
        Assert.Equal(1, rides());
    }

    [Fact]
    public void HudShowsTheRunLifeBarsAndPointPops()
    {
        StartRun(invulnerable: true);
        Engine.Run(8);
        RewardTracker tracker = RewardTracker.Instance;
        HUDLabelsHandler labels = GameUIManager.Instance.HUDPanel.LabelsHandler;
        Assert.Equal(((int)tracker.DistanceRan).ToString(), labels.DistanceLabel.text);
        Assert.Equal(tracker.AmountOfCoinGained.ToString(), labels.CoinLabel.text);
        // Points and distance are truncated separately before they are added, so 10.7 points and
        // 20.6 distance show 30, not 31.
        Assert.Equal(((int)tracker.TotalPoints + (int)tracker.DistanceRan).ToString(), labels.PointLabel.text);

        // One out of the guns' range, so only this test damages it.
        RunUntil(() => Live<ZombieController>().Any(z => z.transform.position.z > 45), 10);
        var destructable = Live<ZombieController>().First(z => z.transform.position.z > 45).GetComponent<DestructableObjectBehavior>();
        // One point of damage leaves the zombie alive and shows its life bar on the next frame.
        destructable.NotifyDamage(1);
        Engine.Step();
        Assert.Contains(Live<LifeBar>(), b => b.IsActive);

        float points = tracker.TotalPoints;
        destructable.NotifyDamage(100);
        // The pop shows the points the kill added, truncated to a whole number.
        string popped = ((int)(tracker.TotalPoints - points)).ToString();
        Assert.Contains(Live<PointPop>(), p => p.IsActive && p._pointLabel.text == popped);
    }

    [Fact]
    public void DeathEndsTheRunAndBooksIt()
    {
        HeroController hero = StartRun();
        int wallet = PlayerSaveUtil.Instance.Wallet.PlayerCurrency;
        // Without invulnerability the hero dies within 30 seconds.
        RunUntil(() => hero.Dead, 30);
        Assert.True(hero.Dead);
        Engine.Run(0.5f);
        float distance = SceneBlockManager.Instance.Distance;
        Engine.Run(0.5f);
        // The road has stopped: the distance is unchanged over half a second after death.
        Assert.Equal(distance, SceneBlockManager.Instance.Distance);
        Assert.False(GameManager.Instance.IsGameRunning());

        // The revive screen comes first; its countdown running out ends the run.
        RunUntil(() => ScreenFlowRecorder.Instance.LoadingScene, 10);
        RewardTracker tracker = RewardTracker.Instance;
        // The record rounds halves away from zero, so 123.5 is saved as 124.
        int record = (int)System.Math.Round(tracker.DistanceRan + tracker.TotalPoints, System.MidpointRounding.AwayFromZero);
        Assert.True(tracker.AmountOfCoinGained > 0);
        // The run's coins are added to the wallet balance from before the run.
        Assert.Equal(wallet + tracker.AmountOfCoinGained, PlayerSaveUtil.Instance.Wallet.PlayerCurrency);
        Assert.True(tracker.NewRecord);
        Assert.Equal(record, PlayerPrefs.GetInt("PlayerBestRecord"));
        Assert.Equal(tracker.MissisonsCompletedThisRun.Cast<MissionInfo>().Sum(m => m.Xp), PlayerPrefs.GetInt("PlayerXp"));
        // The road's block parent is gone once the run ends.
        Assert.Null(GameObject.Find("SceneBlocks"));
        Assert.True(ScreenFlowRecorder.Instance.LoadingScene, "the game goes on to the missions screen");
    }

    [Fact]
    public void AZombieOnTheVehicleKillsTheHeroUnlessItIsInvulnerable()
    {
        // Both cases share one test, and each pass starts its own run.
        foreach (bool invulnerable in new[] { true, false })
        {
            HeroController hero = StartRun(invulnerable: invulnerable);
            Engine.Run(1.5f);
            // A zombie from ahead is moved onto the vehicle, and one frame decides whether the
            // hero dies.
            Live<ZombieController>().First(z => z.transform.position.z > 10).transform.position = hero.CurrentVehicle.transform.position;
            Engine.Step();
            Assert.Equal(!invulnerable, hero.Dead);
        }
    }

    [Fact]
    public void QuittingBooksTheRunWithoutTheResultScreensAndKeepsAHigherRecord()
    {
        StartRun(invulnerable: true);
        Engine.Run(5);
        // Set above anything a 5-second run scores, so quitting must leave it in place and report
        // no new record.
        PlayerSaveUtil.Instance.PlayerBestRecord = 100000;
        int wallet = PlayerSaveUtil.Instance.Wallet.PlayerCurrency;

        GameManager.Instance.QuitGame();

        Assert.Equal(wallet + RewardTracker.Instance.AmountOfCoinGained, PlayerSaveUtil.Instance.Wallet.PlayerCurrency);
        Assert.False(RewardTracker.Instance.NewRecord);
        Assert.Equal(100000, PlayerPrefs.GetInt("PlayerBestRecord"));
        Assert.False(GameManager.Instance.IsGameRunning());
        // Quitting books the coins without going on to the result screens.
        Assert.False(ScreenFlowRecorder.Instance.LoadingScene);
        Engine.Step();
        // After one frame no collectible object remains, active or not.
        Assert.DoesNotContain(Engine.Objects, o => o.GetComponent<CollectibleController>() != null);
    }
}
