/*
 * Drives the menu scenes. StartMenu boots without a RoadMapScreen builder and loads the start
 * menu, Map saves the given challenge statuses and loads the road map, and Marker reaches a
 * challenge's marker view inside the map's content. Statuses are eight ints, four per level,
 * indexed level * 4 + challenge. Tests then click buttons and check scene changes, GameSettings
 * values, dialog texts and what is restored by a reload.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Looks through every AudioSource on the MusicController for one playing a clip with that
    /// name; J5 uses it for the "Back" sound.
    /// </summary>
    static bool SoundPlays(string sound) { return Find<MusicController>().GetComponents<AudioSource>().Any(a => a.isPlaying && a.clip.name == sound); }

    void StartMenu()
    {
        Boot();
        // Only RoadMapScreen's builder is dropped; the free-mode and campaign tests still expect
        // that scene name to become active.
        Engine.scenes.Remove("RoadMapScreen");
        Load("StartMenuScreen");
    }

    [Fact]
    public void J3_StartMenuButtons()
    {
        StartMenu();
        var menu = Find<AppStartMenuController>();
        Assert.True(menu.model.startPannel.activeSelf);
        Assert.Equal("StartMenu", Find<MusicController>().musicsSource.clip.name);
        menu.OnClickVestiary();
        menu.OnClickConfig();
        menu.OnClickRanking();
        // The three clicks must record their scene loads in this order.
        Assert.Equal(new[] { "EquipAndShopScreen", "ConfigurationScreen", "RankingScreen" }, SceneManager.loadHistory.ToArray());
        menu.OnClickLikeFacebook();
        Assert.Contains("https://www.facebook.com/YOUR_FACEBOOK_PAGE_ID", Application.openedURLs);
        menu.model.gameModePannel.SetActive(true);
        menu.OnClickBackToStart();
        Assert.False(menu.model.gameModePannel.activeSelf);
        // The first exit is refused with BotaoNao, which leaves no alert and no quit; the second
        // is confirmed with BotaoSim.
        menu.OnClickExit();
        Engine.Step(2);
        ClickDialog("BotaoNao");
        Assert.False(Loaded("AlertScreen") || Application.quitRequested);
        menu.OnClickExit();
        Engine.Step(2);
        ClickDialog("BotaoSim");
        Assert.True(Application.quitRequested);
        // Logging out after a login leaves the social account logged out; Social.localUser is only
        // authenticated after OnLoginGooglePlay.
        menu.model.facebook.FBLogin(null);
        menu.OnLogoutFacebook();
        Assert.False(menu.model.facebook.IsLoggedIn());
        Assert.False(Social.localUser.authenticated);
        menu.OnLoginGooglePlay();
        Assert.True(Social.localUser.authenticated);
        menu.OnClickFreeMode();
        Assert.True(Engine.StepUntil(() => ActiveScene == "RoadMapScreen", 200));
        Assert.True(GameSettings.isTreinament);
    }

    [Fact]
    public void CampaignLoadsTheMapOutOfTraining()
    {
        StartMenu();
        GameSettings.isTreinament = true;
        Find<AppStartMenuController>().OnClickPlay();
        Assert.True(Engine.StepUntil(() => ActiveScene == "RoadMapScreen", 200));
        Assert.False(GameSettings.isTreinament);
    }

    /// <summary>The map over a saved game with these statuses, not on its first start.</summary>
    AppRoadMapController Map(int[] statuses, float stamina = 100)
    {
        Boot();
        // Set before SaveProgress and the load, so the low-stamina case (20) is in place when the
        // map starts; the default is 100.
        GameSettings.stamina = stamina;
        SaveProgress(statuses);
        Load("RoadMapScreen", frames: MapFrames);
        return Find<AppRoadMapController>();
    }

    static MapMarkerView Marker(int level, int challenge)
    {
        // Challenge is 0-based and marker names are 1-based.
        return Find<AppRoadMapController>().model.content.transform.GetChild(level).Find("Challenge" + (challenge + 1)).GetComponent<MapMarkerView>();
    }

    [Fact]
    public void J4_MapShowsLevelsWithMarkerStates()
    {
        // Statuses 1, 1, 3 on level 0: the first two markers are checked, the third starts locked,
        // and its stored value becomes 2. After 3 seconds it unlocks while the fourth stays
        // locked.
        var map = Map(new[] { 1, 1, 3, 0, 0, 0, 0, 0 });
        Transform content = map.model.content.transform;
        Assert.Equal(2, content.childCount);
        Assert.False(Loaded("InGameLoadingScreen"));
        Assert.Equal("Neighborhood Court", content.GetChild(0).Find("LevelName").GetComponent<Text>().text);
        Assert.Equal("City Gym", content.GetChild(1).Find("LevelName").GetComponent<Text>().text);
        Assert.Equal("3 / 4", content.GetChild(0).Find("ChallengePosition").GetComponent<Text>().text);
        Assert.True(Marker(0, 0).isChecked && !Marker(0, 0).isLocked);
        Assert.True(Marker(0, 1).isChecked);
        Assert.True(Marker(0, 2).isLocked);
        Assert.Equal(2, GameSettings.activateChallenges[0, 0, 2]);
        Assert.Equal(0, map.model.scroll.page);
        Assert.Equal("The beginning", map.model.levelText.text);
        Engine.StepSeconds(3);
        Assert.False(Marker(0, 2).isLocked);
        Assert.True(Marker(0, 3).isLocked);
        // Clearing the table and sizing it again before loading shows that the value 2 was saved
        // and is not just kept in memory.
        GameSettings.activateChallenges = null;
        // The sizes 1, 2 and 4 give the eight-entry table that LoadAndSetLevelsSizesOnlyOnce
        // checks.
        GameSettings.LoadAndSetLevels(1, 2, 4, "", new string[0]);
        PersistenceController.instance.LoadGameSettings();
        Assert.Equal(2, GameSettings.activateChallenges[0, 0, 2]);
    }

    [Fact]
    public void TheMapShowsTheTutorialAfterTheFirstChallenge()
    {
        // Set before Map, which then shows the tutorial with views[2]'s text.
        GameSettings.lastPlayedChallenge = 0;
        Map(new[] { 1, 2, 0, 0, 0, 0, 0, 0 });
        Assert.True(TutorialController.instance.gameObject.activeSelf);
        Assert.Equal("You unlocked the next challenge!", TutorialController.instance.views[2].textField.text);
    }

    [Fact]
    public void AFirstStartPlaysTheTrainingAtOnce()
    {
        Boot();
        Load("RoadMapScreen", frames: MapFrames);
        // No progress is saved, so the map has no level pages and goes straight to the training
        // match with a table of 8 entries, 2 levels of 4.
        Assert.Equal(0, Find<AppRoadMapController>().model.content.transform.childCount);
        Assert.True(Engine.StepUntil(() => ActiveScene == "CoreLoopGame", 200));
        Assert.True(GameSettings.isTreinament);
        Assert.Equal(2, GameSettings.activateChallenges.Length / 4);
        TutorialController.instance.ignoreTutorial = true;
        var game = Find<AppGameMechanicController>();
        // In training the countdown shows and the settings view stays hidden; once input is active
        // the timer is still hidden.
        Assert.True(Engine.StepUntil(() => game.model.gameHUD.model.countTxt.gameObject.activeSelf, 200));
        Assert.False(game.model.initialSettingsView.activeSelf);
        Assert.True(Engine.StepUntil(() => game.model.gameInput.gameObject.activeSelf, 400));
        Assert.False(game.model.gameHUD.model.timerTxt.gameObject.activeSelf);
    }

    [Fact]
    public void LowStaminaShowsTheAlert()
    {
        Map(new[] { 2, 0, 0, 0, 0, 0, 0, 0 }, stamina: 20);
        Engine.Step(2);
        Assert.Equal("Rest or use an energy power-up.", DialogText());
    }

    [Fact]
    public void J5_MarkersCopyTheirChallengeAndChooseComicOrMatch()
    {
        // Marker 1 has status 2, so its click copies that challenge's settings into GameSettings
        // and loads the match.
        Map(new[] { 1, 2, 0, 0, 2, 0, 0, 0 });
        Marker(0, 1).GetComponent<Button>().onClick.Invoke();
        Marker(0, 0).isSelected = false;
        Assert.True(Marker(0, 1).selected.gameObject.activeSelf);
        Assert.Equal("level1_mission2_description", GameSettings.missionDescription);
        Assert.True(GameSettings.haveOpponent && GameSettings.objectiveWinOpponent);
        Assert.Equal(30, GameSettings.gameTimer);
        Assert.Equal(-1f, GameSettings.difficultInitialRange);
        Assert.Equal(1, GameSettings.rewardBallID);
        Assert.Equal(-2, GameSettings.rewardPowerupID);
        Assert.True(Engine.StepUntil(() => ActiveScene == "CoreLoopGame", 200));

        // On a fresh map, marker 1 (status 0) only plays "Back", while marker 0 sets
        // objectivePoints 2 and opens the comic at page 0.
        Map(new[] { 2, 0, 0, 0, 0, 0, 0, 0 });
        Marker(0, 1).GetComponent<Button>().onClick.Invoke();
        Assert.True(SoundPlays("Back"));
        Marker(0, 0).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(2, GameSettings.objectivePoints);
        Assert.True(Engine.StepUntil(() => ActiveScene == "HQStory", 200));
        Assert.Equal(0, GameSettings.pageCount);
    }

    [Fact]
    public void J6_LevelInfoShowsNameAndInfo()
    {
        // Level 0 is all 1s and level 1's first challenge is 2, so the map opens on page 1 with
        // level 1's text.
        var map = Map(new[] { 1, 1, 1, 1, 2, 0, 0, 0 });
        Assert.Equal(1, map.model.scroll.page);
        Assert.Equal("The grand final", map.model.levelText.text);
        map.model.content.transform.GetChild(1).Find("LevelInfo").GetComponent<Button>().onClick.Invoke();
        Engine.Step(2);
        Assert.Equal("City Gym", DialogTitle());
        Assert.Equal("Face the best in town.", DialogText());
    }

    [Fact]
    public void J7_FacebookConnectGivesCoinsOnceAndTheIconFollows()
    {
        var map = Map(new[] { 2, 0, 0, 0, 0, 0, 0, 0 });
        Image icon = map.model.facebookConnectButton.transform.Find("Icon").GetComponent<Image>();
        Assert.Equal(MenuScenes.FirstConnect, icon.sprite);
        // The first connect pays 200 coins and shows the connected icon; the second logs out and
        // shows the disconnected icon; the third does not pay again. Reloading after zeroing
        // currency gives 200, so the coins were saved.
        map.OnClickFacebookConnect();
        Assert.Equal(200, GameSettings.currency);
        Assert.Equal(MenuScenes.Connected, icon.sprite);
        map.OnClickFacebookConnect();
        Assert.False(map.model.facebook.IsLoggedIn());
        Assert.Equal(MenuScenes.Disconnected, icon.sprite);
        map.OnClickFacebookConnect();
        Assert.Equal(200, GameSettings.currency);
        GameSettings.currency = 0;
        PersistenceController.instance.LoadGameSettings();
        Assert.Equal(200, GameSettings.currency);
    }

    [Fact]
    public void J8_BackAndStore()
    {
        var map = Map(new[] { 2, 0, 0, 0, 0, 0, 0, 0 });
        map.OnClickStore();
        Engine.Step();
        Assert.True(Loaded("EquipAndShopScreen"));
        map.OnClickBackToMenu();
        Assert.True(Engine.StepUntil(() => ActiveScene == "StartMenuScreen", 200));
    }

    [Fact]
    public void J9_ComicShowsItsPageThenPlays()
    {
        Boot();
        GameSettings.hqAsset = new[] { "Level1Magazine_01", "Level1Magazine_02" };
        // pageCount 1 selects the second comic asset, and playing records an openLevelHQ event
        // with readStory true.
        GameSettings.pageCount = 1;
        Load("HQStory", frames: ComicFrames);
        var story = Find<AppHQStoryController>();
        Assert.Equal("Level1Magazine_02", story.container.GetChild(0).name);
        story.OnMovePage(new Vector2(0, 0.05f));
        story.OnClickPlay();
        Assert.True(Engine.StepUntil(() => ActiveScene == "CoreLoopGame", 200));
        Assert.Contains(UnityEngine.Analytics.Analytics.events, e => e.Key == "openLevelHQ" && (bool)e.Value["readStory"]);
    }

    [Fact]
    public void TheFinalComicPlaysIntoTheFinalScene()
    {
        Boot();
        // The final scene's name and pages come from this call; play loads that scene and clears
        // showingLevelFinal.
        GameSettings.LoadAndSetLevels(1, 2, 4, "FinalScene", new[] { "FinalMagazine_01", "FinalMagazine_02" });
        GameSettings.showingLevelFinal = true;
        Load("HQStory", frames: ComicFrames);
        Assert.Equal("FinalMagazine_01", Find<AppHQStoryController>().container.GetChild(0).name);
        Assert.Equal("Endgame", Find<MusicController>().musicsSource.clip.name);
        Find<AppHQStoryController>().OnClickPlay();
        Assert.True(Engine.StepUntil(() => ActiveScene == "FinalScene", 200));
        Assert.False(GameSettings.showingLevelFinal);
    }

    [Fact]
    public void LoadAndSetLevelsSizesOnlyOnce()
    {
        GameSettings.isTreinament = true;
        // In training, the first call fills [0, 0, 0] with 1. The second call, with other sizes,
        // keeps the 8-entry table but still updates currentFinal.
        GameSettings.LoadAndSetLevels(1, 2, 4, "A", new[] { "a" });
        Assert.Equal(1, GameSettings.activateChallenges[0, 0, 0]);
        GameSettings.LoadAndSetLevels(1, 3, 5, "B", new[] { "b" });
        Assert.Equal(8, GameSettings.activateChallenges.Length);
        Assert.Equal("B", GameSettings.currentFinal);
    }
}
