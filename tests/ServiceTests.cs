/*
 * Covers the controllers around push reminders, ads, Google Play Games, Facebook and the in-game
 * debug tool. Each test attaches a controller to a new GameObject, often steps a frame for its
 * setup, and then calls its methods. The checks read what the library classes record: scheduled
 * notifications, shown counts, achievement progress, log lines and opened URLs. Rewards are
 * checked once in GameSettings and again after PersistenceController reloads, which confirms they
 * were saved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Facebook.Unity;
using GooglePlayGames;
using Heyzap;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : GameTest
{
    [Fact]
    public void J35_RemindersPostOnceAndOpenedOnesGiveTheirBonus()
    {
        Boot();
        new GameObject("Push").AddComponent<PushNotificationController>();
        // Three reminders are scheduled on the first start. Index 1 is the week reminder, with
        // contents keyed by four language codes, and a PlayerPrefs flag is set to 1.
        Assert.Equal(3, OneSignal.notifications.Count);
        var texts = (Dictionary<string, string>)OneSignal.notifications[1]["contents"];
        Assert.Equal("It's been a week! Come back and play.", texts["en"]);
        Assert.Equal(new[] { "en", "pt", "es", "fr" }, texts.Keys.ToArray());
        Assert.Equal(1, PlayerPrefs.GetInt(GameSettings.META_NOTIFICATION_DAY30));
        // send_after is UTC text with a fixed GMT+0000 suffix. Parsed back, it must fall within
        // the hour before seven days from now (167 to 168 h).
        DateTime sendAfter = DateTime.ParseExact((string)OneSignal.notifications[1]["send_after"], "yyyy-MM-dd HH:mm:ss 'GMT+0000'", CultureInfo.InvariantCulture);
        Assert.InRange((sendAfter - DateTime.UtcNow).TotalHours, 24 * 7 - 1, 24 * 7);
        // A second controller must not schedule the reminders again, so the count stays at 3.
        new GameObject("Push").AddComponent<PushNotificationController>();
        Assert.Equal(3, OneSignal.notifications.Count);
        Assert.True(PushNotificationController.pushIsActive);

        GameSettings.stamina = 10;
        // Opening notification 0 refills stamina to 100 and resets its reminder flag to 0.
        OneSignal.Open(0);
        Assert.Equal(100f, GameSettings.stamina);
        Assert.Equal(0, PlayerPrefs.GetInt(GameSettings.META_NOTIFICATION_DAY1));
        // Bonus payloads carry ids and quantities as strings. Power-up 3 with quantity 2 adds two
        // of that power-up, and megaball 4 adds ball 4.
        OneSignal.Open("", new Dictionary<string, object> { { "bonus", "powerup" }, { "powerupID", "3" }, { "powerupQuantity", "2" } });
        OneSignal.Open("", new Dictionary<string, object> { { "bonus", "megaball" }, { "megaballID", "4" } });
        Assert.Equal(2, GameSettings.buyedPowerUps[3]);
        Assert.Contains(4, GameSettings.buyedBalls);
        // Zeroing stamina and then reloading shows the bonuses were persisted, not only set in
        // memory.
        GameSettings.stamina = 0;
        PersistenceController.instance.LoadGameSettings();
        Assert.Equal(100f, GameSettings.stamina);
        Assert.Equal(2, GameSettings.buyedPowerUps[3]);
    }

    [Fact]
    public void J36_Ads()
    {
        Boot();
        var ads = new GameObject("Ads").AddComponent<HeyZapController>();
        Engine.Step();
        Assert.True(ads.RewardedVideoIsAvailable() && ads.InterstatialVideoIsAvailable());
        int watched = 0;
        // The callback runs immediately. Watching also sets haveWatchedSomething and stamps
        // today's date as dd-MM-yyyy.
        ads.CallInterstitialRewardedVideo(() => watched++);
        Assert.Equal(1, watched);
        Assert.True(GameSettings.haveWatchedSomething);
        Assert.Equal(System.DateTime.Now.ToString("dd-MM-yyyy"), GameSettings.lastDateWatchVideo);
        ads.CallInterstitialVideo();
        Assert.Equal(1, HZVideoAd.shown);
        ads.CallInterstitialAd();
        Assert.Equal(1, HZInterstitialAd.shown);
        // Releasing Escape reaches the ad SDK as one back press on the next frame.
        Input.ReleaseKey(KeyCode.Escape);
        Engine.Step();
        Assert.Equal(1, HeyzapAds.backPresses);
    }

    [Fact]
    public void J37_GooglePlayGames()
    {
        Boot();
        var gps = new GameObject("GPS").AddComponent<GooglePlayServiceController>();
        Engine.Step();
        bool? signedIn = null;
        // Sign-in reports success through the callback and logs a welcome line with the user name.
        gps.GPSSignIn(s => signedIn = s);
        Assert.True(signedIn);
        Assert.Contains("Welcome " + Social.localUser.userName, Debug.logs);
        int recorded = 0;
        // Both scores call back, including the lower 90. The leaderboard still shows the player
        // with 120, at rank 1 and flagged as me.
        gps.GPSRecordScore(120, () => recorded++);
        gps.GPSRecordScore(90, () => recorded++);
        Assert.Equal(2, recorded);
        List<RankingDataModel> ranking = null;
        // The ranking callback is only read after a frame step.
        gps.GPSLoadLeaderboard(1, (r, error) => ranking = r);
        Engine.Step();
        var me = Assert.Single(ranking);
        Assert.Equal((1, Social.PlayerName, 120L, true), (me.rank, me.name, me.points, me.me));
        Assert.NotNull(me.image);
        gps.GPSTriggerAchievement();
        gps.GPSIncrementalAchievement();
        gps.GPSIncrementalAchievement();
        // The trigger brings one achievement to 100, and the two increments bring the other to 10.
        Assert.Equal(100, PlayGamesPlatform.Instance.progress["ACHIEVEMENT_PLAYED_ID_PLACEHOLDER"]);
        Assert.Equal(10, PlayGamesPlatform.Instance.progress["ACHIEVEMENT_BALLS_ID_PLACEHOLDER"]);
        gps.GPSShowAchievements();
        Assert.Equal("Social: achievements UI", Debug.logs.Last());
        // After sign-out, showing the leaderboard signs the user in again and then opens the
        // weekly leaderboard UI.
        gps.GPSSignOut();
        Assert.False(Social.localUser.authenticated);
        gps.GPSShowLeaderboard();
        Assert.True(Social.localUser.authenticated);
        Assert.Equal("Google Play Games: leaderboard UI LEADERBOARD_ID_PLACEHOLDER Weekly", Debug.logs.Last());
    }

    [Fact]
    public void J38_Facebook()
    {
        Boot();
        var fb = new GameObject("FBController").AddComponent<FacebookController>();
        var logins = new List<bool>();
        // FBLogin reports success through the callback before returning.
        fb.FBLogin(logins.Add);
        Assert.Equal(new[] { true }, logins);
        Assert.True(fb.IsLoggedIn());
        // After a frame, the saved 50 comes back as the only entry in the friends leaderboard.
        fb.FBSaveLeaderboard(50);
        List<RankingDataModel> ranking = null;
        fb.FBGetFriendsLeaderboard((r, error) => ranking = r);
        Engine.Step();
        var me = Assert.Single(ranking);
        Assert.Equal(50, me.points);
        Assert.NotNull(me.image);
        fb.FBShare("http://studio.example/game", "Title", "Caption", "Description", "http://studio.example/picture.png");
        fb.FBShareWithUsers();
        Assert.Contains("Compartilhado com Sucesso", Debug.logs);
        Assert.Contains("Desafio Enviado com Sucesso", Debug.logs);
        // Inviting must leave currency at 200, and it must still read 200 after being zeroed and
        // reloaded.
        new GameObject("Invite").AddComponent<InviteFriendsView>().OnClickInvite();
        Assert.Equal(200, GameSettings.currency);
        GameSettings.currency = 0;
        PersistenceController.instance.LoadGameSettings();
        Assert.Equal(200, GameSettings.currency);
        fb.FBLogout();
        Assert.False(fb.IsLoggedIn());
        // After logout, liking adds the page address to the opened URLs.
        fb.FBLike();
        Assert.Contains("https://www.facebook.com/YOUR_FACEBOOK_PAGE_ID", Application.openedURLs);
    }

    /// <summary>
    /// Builds the debug tool with activeDebug on and its button, panel, console, FPS display and
    /// label assigned by hand. It then steps one frame so the tool's setup runs with those
    /// references.
    /// </summary>
    DebugToolController DebugTool()
    {
        var tool = new GameObject("DebugTool").AddComponent<DebugToolController>();
        tool.activeDebug = true;
        tool.debugButton = Scenes.Add<Button>("DebugButton", tool.transform);
        tool.debugPanel = Scenes.Child("DebugPanel", tool.transform);
        tool.console = tool.gameObject.AddComponent<Console>();
        tool.fps = tool.gameObject.AddComponent<FPSDisplay>();
        tool.fpsButtonText = Scenes.Add<Text>("FpsText", tool.transform);
        Engine.Step();
        return tool;
    }

    [Fact]
    public void J39_DebugTool()
    {
        Boot();
        var tool = DebugTool();
        // AddCoins sets currency to 5000.
        tool.AddCoins();
        Assert.Equal(5000, GameSettings.currency);
        // Away from the map and game screens, AddLevel and WinLevel only show a dialog naming the
        // screen where they work.
        tool.AddLevel(2);
        Engine.Step(2);
        Assert.Equal("Use essa ativação na Tela de Mapa", DialogText());
        tool.WinLevel();
        Engine.Step(2);
        Assert.Equal("Use essa ativação na Tela de Jogo", DialogText());
        tool.ShowConsole();
        Assert.True(tool.console.show);
        // One ShowFramerate call leaves the FPS display disabled and the button reading the show
        // label.
        tool.ShowFramerate();
        Assert.False(tool.fps.enabled);
        Assert.Equal("MOSTRAR FRAMERATE", tool.fpsButtonText.text);
        // After RemoveTutorial, showing step 6 no longer records it in tutorialShowed.
        tool.RemoveTutorial();
        TutorialController.instance.ShowTutorial(6);
        Assert.DoesNotContain(6, GameSettings.tutorialShowed);
        // Fetching first makes both ad kinds available, so each debug show counts exactly once.
        HZVideoAd.Fetch();
        HZIncentivizedAd.Fetch();
        tool.ShowVideoAd();
        tool.ShowRewardVideoAd();
        Assert.Equal((1, 1), (HZVideoAd.shown, HZIncentivizedAd.shown));

        // On the map, the debug screen pauses time. AddLevel(2) then turns the grid into seven 1s
        // followed by a final 2.
        SaveProgress(new[] { 2, 0, 0, 0, 0, 0, 0, 0 });
        Load("RoadMapScreen", frames: MapFrames);
        tool.ShowDebugScreen();
        Assert.Equal(0f, Time.timeScale);
        tool.AddLevel(2);
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 1, 2 }, GameSettings.activateChallenges.Cast<int>().ToArray());
        // Leaving the debug screen must not load the map again, so RoadMapScreen appears only once
        // in the load history.
        tool.ExitDebugScreen();
        Engine.Step();
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.loadHistory.Count(s => s == "RoadMapScreen"));
        Engine.scenes.Remove("CoreLoopGame");
        Load("CoreLoopGame");
        // In the game scene, WinLevel goes straight to GameOverScreen. ShowFinal then opens
        // HQStory with showingLevelFinal set.
        tool.WinLevel();
        Engine.Step();
        Assert.True(Loaded("GameOverScreen"));
        tool.ShowFinal();
        Engine.Step();
        Assert.Equal("HQStory", ActiveScene);
        Assert.True(GameSettings.showingLevelFinal);
    }
}
