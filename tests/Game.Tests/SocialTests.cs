/*
 * Drives the friends screen, the ranking screen's achievement panel, brag posts and the in-run
 * friend HUD against a Facebook profile kept as a JSON file. Start copies the example profile into
 * this test's data folder and points FACEBOOK_PROFILE at the copy, so Profile and Posts read back
 * what the game wrote. Dispose clears both environment variables so the next test starts without
 * them. OpenFriends loads the friends scene on top of Start, and Connect presses its Facebook
 * button and runs a second. xUnit creates a new instance for each test, so each test gets its own
 * profile file.
 */
using System;
using System.IO;
using System.Linq;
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

    // A start in Main (the save, the sound bank and the run's trackers the other screens keep).
    void Start(bool profile = true, string dataDir = null)
    {
        // The profile is copied only once, so a second Start in the same test keeps the scores and
        // posts the first one wrote.
        if (profile && !File.Exists(_profile))
            File.Copy(Path.Combine(Engine.ProjectDir, "stubs/Prime31Facebook/example-profile.json"), _profile);
        // Without a profile the variable is cleared, which is the case the failed-login test uses.
        Environment.SetEnvironmentVariable("FACEBOOK_PROFILE", profile ? _profile : null);
        GameRuntime.Start("Main", dataDir);
        Engine.Step();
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
    /// <summary>
    /// A profile without posts reads as an empty array, so posts can be counted before the first
    /// one exists.
    /// </summary>
    JsonArray Posts => Profile["posts"] as JsonArray ?? new JsonArray();

    static void Connect()
    {
        GameRuntime.Find("FriendsScreenHandler").SendMessage("FacebookButtonClicked");
        Engine.Run(1);
    }

    /// <summary>
    /// Rows are found by the clone name of the friend row and come in the order Engine.Objects
    /// holds them.
    /// </summary>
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
        // Only friends who play are listed, ranked by points. The player's own row is the second,
        // and its 1200 becomes the local best record.
        Assert.Equal(new[] { "Bob 3400 pts", "Ann 1200 pts", "Cid 800 pts" }, RowTexts());
        var player = Rows()[1];
        Assert.Equal(Screen._playerInfoColor, player.Name.color);
        Assert.NotEqual(Screen._playerInfoColor, Rows()[0].Name.color);
        Assert.Equal("bob", Rows()[0].ProfilePic.mainTexture.name);
        Assert.False(Screen._connectToWinObjects[0].activeSelf);
        // The connect bonus of 200 is added to the wallet and saved at once.
        Assert.Equal(coins + 200, Coins);
        Assert.Equal(coins + 200, PlayerPrefs.GetInt("PlayerWalletCurrency"));
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerEverConnectedToFace"));
        Assert.Equal(1200, PlayerSaveUtil.Instance.PlayerBestRecord);

        // A second connect pays nothing more.
        Connect();
        Assert.Equal(coins + 200, Coins);

        // Reopening on the same data folder lists the same three rows without another bonus.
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

        // The local 5000 beats the profile's 1200, so it is written back as the score and puts the
        // player first.
        Assert.Equal(5000, (int)Profile["score"]);
        Assert.Equal(new[] { "Ann 5000 pts", "Bob 3400 pts", "Cid 800 pts" }, RowTexts());
    }

    [Fact]
    public void WithoutAProfileLoginFailsWithItsPopup()
    {
        var facebook = OpenFriends(profile: false);
        int coins = Coins;

        Connect();

        // Without a profile the login fails: there are no rows and no bonus, and the connected
        // flag stays 0.
        Assert.Equal("Sign-in failed", PopupTitle);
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

        for (int i = 0; i < 3; i++) AchievementManager.Instance.NotifyTrigger("upgradeHero");
        Engine.Run(0.2f);
        // Three of Mechanic's four upgrades give 0.75, and nothing is posted before it completes.
        Assert.Equal(0.75f, mechanic.VerifyStatus());
        Assert.Empty(Posts);

        // Two more triggers go past the target, but the count stays at 4 and the achievement
        // completes once with a single post.
        AchievementManager.Instance.NotifyTrigger("upgradeHero");
        AchievementManager.Instance.NotifyTrigger("upgradeHero");
        Engine.Run(0.2f);

        Assert.Equal(1f, mechanic.VerifyStatus());
        Assert.Equal(4, mechanic.Triggers[0].Count);
        Assert.EndsWith("BragMechanic.png", Assert.Single(Posts)["picture"].ToString());
        // Counts are saved as name;count; pairs joined by &.
        Assert.StartsWith("Mechanic;4;&AvenueRider;0;", PlayerPrefs.GetString("PlayerAchievements"));
    }

    [Theory]
    [InlineData("Mechanic;3;&AvenueRider;1;", 3, 1)]
    [InlineData("Mechanic;3;&Unknown;1;", 0, 0)]
    public void SavedCountsLoadAndABadEntryResetsThemAll(string saved, int upgrades, int avenue)
    {
        string dir = GameRuntime.Start();
        PlayerPrefs.SetString("PlayerAchievements", saved);
        Start(dataDir: dir);

        var achievements = AchievementManager.Instance.AchievementList;
        Assert.Equal(upgrades, achievements.FindAchievement("Mechanic").Triggers[0].Count);
        Assert.Equal(avenue, achievements.FindAchievement("AvenueRider").VerifyStatus());

        // A later trigger saves the whole list again, now with BronxRider at 1.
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
        Assert.Equal(new[] { "Mechanic 1/4", "Avenue Rider 1/1", "Bronx Rider 0/1", "Over 9000 0/1" },
            rows.Select(r => r.Name.text + " " + r.Progression.text));
        // Only the completed Avenue Rider row gets an icon child.
        Assert.Equal(new[] { 0, 1, 0, 0 }, rows.Select(r => r.IconPos.transform.childCount));
        Assert.False(Screen.gameObject.activeSelf);

        ranking.SendMessage("ActiveFriendPanel");
        Assert.True(Screen.gameObject.activeSelf);
        // Back on the friends panel, the achievement rows are hidden.
        Assert.False(rows[0].gameObject.activeInHierarchy);
    }

    [Fact]
    public void BragPostsTheRunWithTheHeroImageAndFailsOffline()
    {
        var facebook = OpenFriends();
        Connect();
        var run = RewardTracker.Instance;
        run.TotalPoints = 900;
        run.DistanceRan = 300;

        facebook.ProcessBrag();
        Engine.Run(0.2f);

        var post = Assert.Single(Posts);
        Assert.Equal("Girl - lvl 1", post["name"].ToString());
        // The caption adds the two values: 900 points plus 300 distance gives 1200.
        Assert.Equal("I ran 300 m and scored 1200 points!", post["caption"].ToString());
        Assert.EndsWith("BragGirl.png", post["picture"].ToString());
        Assert.Equal("Facebook", PopupTitle);

        // Offline, the brag posts nothing new and shows the No connection popup.
        Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
        facebook.ProcessBrag();
        Engine.Run(0.2f);
        Assert.Single(Posts);
        Assert.Equal("No connection", PopupTitle);
    }

    [Fact]
    public void BragOnThePointsScreenSignsInAndPostsOnce()
    {
        Start();
        GameUIManager.Instance.MainScreen.gameObject.SendMessage("TapToStart");
        Engine.Step();
        // The session is finished right after the tap, and the missions screen is skipped to reach
        // the points screen.
        GameManager.Instance.FinishSession();
        Engine.Run(2f);
        GameRuntime.Find("MissionsScreenHandler").SendMessage("Skip");
        Engine.Run(2f);

        GameRuntime.Find("PointsAnimationScreenHandler").SendMessage("ButtonBragPressed");
        Engine.Run(2f);

        // Its brag button signs in by itself and posts exactly once.
        Assert.Single(Posts);
    }

    // A run started from Main after connecting: the HUD shows the next friend above the score.
    [Fact]
    public void TheFriendToBeatIsShownAndReplacedWhenPassed()
    {
        GameRuntime.Start();
        // The PassFriend mission is saved before the friends screen opens on the same folder.
        GameRuntime.SaveMissions("PassFriend");
        OpenFriends(dataDir: Engine.DataDir);
        Connect();
        Engine.Load("Main");
        Engine.Step();
        GameUIManager.Instance.MainScreen.gameObject.SendMessage("TapToStart");
        Engine.Step();
        // Invulnerable so the run lasts through the score changes.
        GameManager.Instance.Hero.SetInvulnerable(1000);
        var ui = GameUIManager.Instance.HUDPanel.InGameFacebookManager._uiHandler;
        var run = RewardTracker.Instance;
        MissionInfo pass = MissionTracker.Instance.CurrentMissions.Single(m => m.MissionID == "PassFriend");

        Engine.Run(1.2f);
        // The scores to beat go upward: 800, then the player's own 1200, then 3400.
        Assert.Equal("800 pts", ui._friendScore.text);
        Assert.False(pass.IsCompleted);

        run.TotalPoints = 1000;
        Engine.Step();
        // Reaching 1000 points passes 800, plays the beat-friend sound and completes the mission.
        Assert.True(GameRuntime.Find("BeatFriend(Clone)").GetComponent<AudioSource>().isPlaying);
        Engine.Run(1.2f);
        Assert.True(pass.IsCompleted);
        Assert.Equal("1200 pts", ui._friendScore.text);

        run.TotalPoints = 1300;
        Engine.Step();
        // Reaching 1300 passes the player's own 1200 and plays the other sound.
        Assert.True(GameRuntime.Find("BeatOwn(Clone)").GetComponent<AudioSource>().isPlaying);
        Engine.Run(1.2f);
        Assert.Equal("3400 pts", ui._friendScore.text);
    }
}
