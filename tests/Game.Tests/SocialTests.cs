using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Facebook friends (the stand-in signs in the example profile), the ranking screen and achievements.
public class SocialTests : IDisposable
{
    readonly string _profile = Path.Combine(GameRuntime.NewDataDir(), "profile.json");

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("FACEBOOK_PROFILE", null);
        Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
    }

    // A start, then what the menus leave behind before FriendsScene opens: the save with its XP table,
    // the persistent sound bank (their data belongs to the save and main-run work) and the started
    // SocialManager.
    void Start(bool profile = true, string dataDir = null)
    {
        if (profile && !File.Exists(_profile))
            File.Copy(Path.Combine(Engine.ProjectDir, "stubs/Prime31Facebook/example-profile.json"), _profile);
        Environment.SetEnvironmentVariable("FACEBOOK_PROFILE", profile ? _profile : null);
        GameRuntime.Start(null, dataDir);
        try { var save = PlayerSaveUtil.Instance; } catch (ArgumentException) { }
        if (PlayerSaveUtil.Instance.XpTable == null)
        {
            PlayerSaveUtil.Instance.XpTable = ScriptableObject.CreateInstance<XPTable>();
            PlayerSaveUtil.Instance.XpTable._xpTable = new float[] { 100, 300 };
        }
        if (SoundController.Instance == null)
        {
            var sound = new GameObject("SoundController").AddComponent<SoundController>();
            sound.SFXBank = new[] { "MoneySpent", "BeatFriend", "BeatOwn" }.Select(Sound).ToArray();
            sound.BGMBank = new AudioSource[0];
            sound._soundObjectRoot = sound.transform;
            Engine.Step();
        }
        var social = SocialManager.Instance;
        Engine.Step();
    }

    static AudioSource Sound(string name)
    {
        var source = new GameObject(name).AddComponent<AudioSource>();
        source.clip = new AudioClip { length = 1 };
        return source;
    }

    FacebookConnectionManager OpenFriends(bool profile = true, string dataDir = null)
    {
        Start(profile, dataDir);
        Engine.Load("FriendsScene");
        Engine.Run(0.5f);
        return SocialManager.Instance.FacebookConnectionManager;
    }

    static FriendsScreenHandler Screen => GameRuntime.Find("FriendsScreenHandler").GetComponent<FriendsScreenHandler>();
    static int Coins => PlayerSaveUtil.Instance.Wallet.PlayerCurrency;
    static string PopupTitle => PopupController._instance._titleTextLabel.text;
    JsonObject Profile => (JsonObject)JsonNode.Parse(File.ReadAllText(_profile));
    JsonArray Posts => Profile["posts"] as JsonArray ?? new JsonArray();

    static void Connect()
    {
        GameRuntime.Find("FriendsScreenHandler").SendMessage("FacebookButtonClicked");
        Engine.Run(1);
    }

    static FriendInfoHandler[] Rows() =>
        Engine.Objects.Where(o => o.name == "FriendInfo(Clone)").Select(o => o.GetComponent<FriendInfoHandler>()).ToArray();

    static string[] RowTexts() => Rows().Select(r => r.Name.text + " " + r.Points.text).ToArray();

    [Fact]
    public void ConnectListsTheFriendsWhoPlayAndPaysTheBonusOnce()
    {
        var facebook = OpenFriends();
        Assert.True(Screen._connectToWinObjects[0].activeSelf);
        int coins = Coins;

        Connect();

        Assert.True(facebook.IsFacebookAvaliable());
        Assert.Equal(new[] { "Bob 3400pts", "Ann 1200pts", "Cid 800pts" }, RowTexts());
        var player = Rows()[1];
        Assert.Equal(Screen._playerInfoColor, player.Name.color);
        Assert.NotEqual(Screen._playerInfoColor, Rows()[0].Name.color);
        Assert.Equal("bob", Rows()[0].ProfilePic.mainTexture.name);
        Assert.False(Screen._connectToWinObjects[0].activeSelf);
        Assert.Equal(coins + 200, Coins);
        Assert.Equal(coins + 200, PlayerPrefs.GetInt("PlayerWalletCurrency"));
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerEverConnectedToFace"));
        Assert.Equal(1200, PlayerSaveUtil.Instance.PlayerBestRecord);

        Connect();
        Assert.Equal(coins + 200, Coins);

        OpenFriends(dataDir: Engine.DataDir);
        Assert.Equal(3, Rows().Length);
        Assert.Equal(coins + 200, Coins);
    }

    [Fact]
    public void AHigherLocalBestIsPostedAndShown()
    {
        OpenFriends();
        PlayerSaveUtil.Instance.PlayerBestRecord = 5000;

        Connect();

        Assert.Equal(5000, (int)Profile["score"]);
        Assert.Equal(new[] { "Ann 5000pts", "Bob 3400pts", "Cid 800pts" }, RowTexts());
    }

    [Fact]
    public void WithoutAProfileLoginFailsWithItsPopup()
    {
        var facebook = OpenFriends(profile: false);
        int coins = Coins;

        Connect();

        Assert.Equal("LoginFailedTitle", PopupTitle);
        Assert.False(facebook.IsFacebookAvaliable());
        Assert.Empty(Rows());
        Assert.True(Screen._connectToWinObjects[0].activeSelf);
        Assert.Equal(coins, Coins);
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerEverConnectedToFace"));
    }

    [Fact]
    public void AnAchievementCompletesExactlyAtItsCountAndIsPosted()
    {
        OpenFriends();
        Connect();
        var mechanic = AchievementManager.Instance.AchievementList.FindAchievement("Mechanic");

        for (int i = 0; i < 4; i++) AchievementManager.Instance.NotifyTrigger("upgradeHero");
        Engine.Run(0.2f);
        Assert.Equal(0.8f, mechanic.VerifyStatus());
        Assert.Empty(Posts);

        AchievementManager.Instance.NotifyTrigger("upgradeHero");
        AchievementManager.Instance.NotifyTrigger("upgradeHero");
        Engine.Run(0.2f);

        Assert.Equal(1f, mechanic.VerifyStatus());
        Assert.Equal(5, mechanic.Triggers[0].Count);
        Assert.EndsWith("BragMechanic.png", Assert.Single(Posts)["picture"].ToString());
        Assert.StartsWith("Mechanic;5;&AvenueRider;0;", PlayerPrefs.GetString("PlayerAchievements"));
    }

    [Theory]
    [InlineData("Mechanic;3;&AvenueRider;1;", 3, 1)]
    [InlineData("Mechanic;3;&Unknown;1;", 0, 0)]
    [InlineData("Mechanic;3;&AvenueRider;x;", 0, 0)]
    [InlineData("Mechanic;3;&AvenueRider;1;1;", 0, 0)]
    public void SavedCountsLoadAndABadEntryResetsThemAll(string saved, int upgrades, int avenue)
    {
        string dir = GameRuntime.Start();
        PlayerPrefs.SetString("PlayerAchievements", saved);
        Start(dataDir: dir);

        var achievements = AchievementManager.Instance.AchievementList;
        Assert.Equal(upgrades, achievements.FindAchievement("Mechanic").Triggers[0].Count);
        Assert.Equal(avenue, achievements.FindAchievement("AvenueRider").VerifyStatus());

        AchievementManager.Instance.NotifyTrigger("rideBronx");
        Assert.StartsWith("Mechanic;" + upgrades + ";&AvenueRider;" + avenue + ";&BronxRider;1;", PlayerPrefs.GetString("PlayerAchievements"));
    }

    [Fact]
    public void TheAchievementPanelShowsProgressAndCardsAndGoesBackToFriends()
    {
        OpenFriends();
        AchievementManager.Instance.NotifyTrigger("upgradeHero");
        AchievementManager.Instance.NotifyTrigger("rideAvenue");
        var ranking = GameRuntime.Find("RankingScreenController");

        ranking.SendMessage("ActiveAchievementPanel");
        Engine.Run(0.5f);

        var rows = Engine.Objects.Where(o => o.name == "AchievementInfo(Clone)").Select(o => o.GetComponent<AchievementInfoHandler>()).ToArray();
        Assert.Equal(new[] { "Mechanic 1/5", "Avenue Rider 1/1", "Bronx Rider 0/1", "Over 9000 0/1" },
            rows.Select(r => r.Name.text + " " + r.Progression.text));
        Assert.Equal(new[] { 0, 1, 0, 0 }, rows.Select(r => r.IconPos.transform.childCount));
        Assert.False(Screen.gameObject.activeSelf);

        ranking.SendMessage("ActiveFriendPanel");
        Assert.True(Screen.gameObject.activeSelf);
        Assert.False(rows[0].gameObject.activeInHierarchy);
    }

    [Fact]
    public void BragPostsTheRunWithTheHeroImageAndFailsOffline()
    {
        var facebook = OpenFriends();
        Connect();
        var girl = ScriptableObject.CreateInstance<HeroUpgradeGroup>();
        girl._name = "Girl";
        typeof(PlayerSaveUtil).GetField("_heroUpgrades", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(PlayerSaveUtil.Instance, new[] { girl });
        var run = new GameObject("RewardTracker").AddComponent<RewardTracker>();
        run.TotalPoints = 900;
        run.DistanceRan = 300;

        facebook.ProcessBrag();
        Engine.Run(0.2f);

        var post = Assert.Single(Posts);
        Assert.Equal("Girl - lvl 1", post["name"].ToString());
        Assert.Equal("BragMessage1300BragMessage21200BragMessage3", post["caption"].ToString());
        Assert.EndsWith("BragGirl.png", post["picture"].ToString());
        Assert.Equal("PostSucessTitle", PopupTitle);

        Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
        facebook.ProcessBrag();
        Engine.Run(0.2f);
        Assert.Single(Posts);
        Assert.Equal("NoConnection", PopupTitle);
    }

    // The friend-to-beat panel as the run's HUD holds it, with the run's hero, score and missions.
    [Fact]
    public void TheFriendToBeatIsShownAndReplacedWhenPassed()
    {
        OpenFriends();
        Connect();
        var run = new GameObject("RewardTracker").AddComponent<RewardTracker>();
        var pass = new GenericMissionObjective { _type = MissionObjective.ObjectiveType.PassFriend, Quantity = 5 };
        var missions = Inactive<MissionTracker>();
        Set(missions, "_allObjectives", new ArrayList { pass });
        typeof(MissionTracker).GetProperty("Instance").SetValue(null, missions);
        var hero = Inactive<HeroController>();
        var character = hero.gameObject.AddComponent<Character>();
        character.beatFriendSound = "BeatFriend";
        character.beatOwnSound = "BeatOwn";
        Set(hero, "_character", character);
        var game = Inactive<GameManager>();
        Set(game, "_hero", hero);
        typeof(GameManager).GetProperty("Instance").SetValue(null, game);

        var go = new GameObject("InGameFacebook");
        var ui = go.AddComponent<InGameFacebookUIHandler>();
        ui._photoTexture = new GameObject("Photo").AddComponent<UITexture>();
        ui._friendScore = new GameObject("Score").AddComponent<UILabel>();
        ui._inSequence = Sequence();
        ui._outSequence = Sequence();
        var beat = go.AddComponent<InGameFacebookManager>();
        beat._uiHandler = ui;

        beat.GetNextFriendToBeat();
        Engine.Run(1.2f);
        Assert.Equal("800pts", ui._friendScore.text);
        Assert.Equal(0, pass.Completed);

        run.TotalPoints = 1000;
        Engine.Step();
        Assert.True(GameRuntime.Find("BeatFriend(Clone)").GetComponent<AudioSource>().isPlaying);
        Engine.Run(1.2f);
        Assert.Equal(1, pass.Completed);
        Assert.Equal("1200pts", ui._friendScore.text);

        run.TotalPoints = 1300;
        Engine.Step();
        Assert.True(GameRuntime.Find("BeatOwn(Clone)").GetComponent<AudioSource>().isPlaying);
        Engine.Run(1.2f);
        Assert.Equal(2, pass.Completed);
        Assert.Equal("3400pts", ui._friendScore.text);
    }

    static T Inactive<T>() where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

    static TweenSequencer Sequence()
    {
        var go = new GameObject("Sequence");
        var sequence = go.AddComponent<TweenSequencer>();
        sequence._tweenSequence = new[] { go.AddComponent<TweenPosition>() };
        return sequence;
    }
}
