/*
 * Runs the game-over screen over seeded match results and checks what it grants, saves and loads
 * next. Finish writes the settings a match would leave, with earlier challenges at 1 and the
 * played one at 2, loads the screen over the boot services and lets three seconds pass before
 * storing the screen. SaveLevelDataRules instead calls GameSettings.SaveLevelData directly, step
 * by step on shared state.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using Xunit;

public class GameOverTests : GameTest
{
    /// <summary>
    /// Set by each Finish call, so a test that calls Finish twice reads the second screen.
    /// </summary>
    GameOverScreen screen;

    /// <summary>The result of a match in level 1's open second challenge, as the match leaves it.</summary>
    void Finish(int status, int level = 0, int challenge = 1, int rewardBall = 1, int rewardPowerUp = -2, int coins = 2)
    {
        Boot();
        GameSettings.LoadAndSetLevels(1, 2, 4, "FinalScene", new[] { "FinalMagazine_01" });
        // Marks every challenge before the played one as 1; for level 1, challenge 3 that is seven
        // slots, with i / 4 giving the level and i % 4 the challenge.
        for (int i = 0; i < level * 4 + challenge; i++) GameSettings.activateChallenges[0, i / 4, i % 4] = 1;
        GameSettings.activateChallenges[0, level, challenge] = 2;
        GameSettings.gotoFirstLevelImmediatly = false;
        GameSettings.currentLevel = GameSettings.lastPlayedLevel = level;
        GameSettings.currentChallenge = GameSettings.lastPlayedChallenge = challenge;
        GameSettings.rewardBallID = rewardBall;
        GameSettings.rewardPowerupID = rewardPowerUp;
        GameSettings.finishGameStatus = status;
        GameSettings.sessionCurrency = coins;
        GameSettings.points = 5;
        GameSettings.throws = 7;
        GameSettings.currency = 100;
        Load("GameOverScreen", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        Engine.StepSeconds(3);
        screen = Find<GameOverScreen>();
    }

    [Fact]
    public void J19_VictoryGivesTheRewardBallAndAdvances()
    {
        Finish(0);
        Assert.Contains(1, GameSettings.buyedBalls);
        Assert.Equal("Fire Ball", screen.reward.transform.Find("PremiumTitle").GetComponentInChildren<UnityEngine.UI.Text>().text);
        // Victory turns the played challenge from 2 to 1, opens the next one as 3, and adds the 2
        // session coins to 100.
        Assert.Equal(1, GameSettings.activateChallenges[0, 0, 1]);
        Assert.Equal(3, GameSettings.activateChallenges[0, 0, 2]);
        Assert.Equal(102, GameSettings.currency);
        Assert.Equal("5", screen.pointsCount.text);
        Assert.Equal("7", screen.throwsCount.text);
        Assert.Equal("2", screen.coinsEarned.text);
    }

    [Fact]
    public void VictoryWithAPowerUpRewardAndDefeat()
    {
        Finish(0, challenge: 2, rewardBall: -1, rewardPowerUp: 3);
        Assert.Equal(1, GameSettings.buyedPowerUps[3]);
        Finish(1);
        // After a defeat the ball stays unbought and the challenge stays at 2, yet currency still
        // reads 102.
        Assert.DoesNotContain(1, GameSettings.buyedBalls);
        Assert.Equal(2, GameSettings.activateChallenges[0, 0, 1]);
        Assert.Equal(102, GameSettings.currency);
        // Compared with == rather than Assert.Null so that a destroyed Unity object counts as
        // null.
        Assert.True(screen.reward == null);
    }

    [Fact]
    public void J20_ContinueRecordsTheScoreSavesAndLoadsTheScene()
    {
        Finish(0);
        screen.gps.GPSSignIn();
        screen.OnClickContinue("RoadMapScreen");
        long best = 0;
        PlayGamesPlatform.Instance.LoadScores("LEADERBOARD_ID_PLACEHOLDER", LeaderboardStart.TopScores, 10, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, d => best = d.Scores[0].value);
        Assert.Equal(5, best);
        Engine.Step();
        Assert.Equal("RoadMapScreen", ActiveScene);
        // Zeroing currency and reloading shows that continuing saved the 102.
        GameSettings.currency = 0;
        PersistenceController.instance.LoadGameSettings();
        Assert.Equal(102, GameSettings.currency);
        Assert.False(GameSettings.gotoFirstLevelImmediatly);
    }

    [Fact]
    public void AfterTheLastChallengeTheFinalComic()
    {
        // Level 1, challenge 3 is the last slot of two levels of four, so continuing goes to
        // HQStory instead of the map.
        Finish(0, level: 1, challenge: 3, rewardBall: 2);
        screen.OnClickContinue("RoadMapScreen");
        Engine.Step();
        Assert.Equal("HQStory", ActiveScene);
        Assert.True(GameSettings.showingLevelFinal);
    }

    [Fact]
    public void LowStaminaOffersAnAdForStamina()
    {
        Finish(0);
        GameSettings.stamina = 20;
        screen.OnClickContinue("RoadMapScreen");
        Engine.Step(2);
        ClickDialog("BotaoSim");
        Engine.Step(2);
        // Accepting the ad at 20 stamina is expected to bring stamina to 35, and the later reload
        // shows that value was saved.
        Assert.Equal(35f, GameSettings.stamina);
        ClickDialog("BotaoOk");
        Engine.Step();
        Assert.Equal("RoadMapScreen", ActiveScene);
        GameSettings.stamina = 0;
        PersistenceController.instance.LoadGameSettings();
        Assert.Equal(35f, GameSettings.stamina);
    }

    [Fact]
    public void AnInterstitialEveryFewSessions()
    {
        Finish(0);
        GameSettings.sessionCount = 3;
        screen.OnClickContinue("RoadMapScreen");
        Assert.Equal(1, Heyzap.HZVideoAd.shown);
        Assert.Equal(0, GameSettings.sessionCount);
    }

    [Fact]
    public void J21_ShareLogsInFirst()
    {
        Finish(0);
        screen.ShareOnFacebook();
        Assert.True(screen.facebook.IsLoggedIn());
        Assert.Contains("share: I scored 5 points!", Facebook.Unity.FB.posts);
    }

    [Fact]
    public void SaveLevelDataRules()
    {
        GameSettings.LoadAndSetLevels(1, 2, 4, "FinalScene", new string[0]);
        GameSettings.gotoFirstLevelImmediatly = false;
        GameSettings.sessionCurrency = 10;
        GameSettings.points = 4;
        GameSettings.currentChallenge = 3;
        GameSettings.activateChallenges[0, 0, 3] = 2;
        // Finishing the last challenge of level 0 does not end the game: it opens level 1's first
        // challenge as 3 and moves the current position there.
        Assert.False(GameSettings.SaveLevelData());
        Assert.Equal(3, GameSettings.activateChallenges[0, 1, 0]);
        Assert.Equal(1, GameSettings.currentLevel);
        Assert.Equal(0, GameSettings.currentChallenge);
        GameSettings.currentLevel = 0;
        GameSettings.currentChallenge = 1;
        GameSettings.activateChallenges[0, 0, 1] = 1;
        Assert.False(GameSettings.SaveLevelData());
        // Replaying a challenge already at 1 leaves the next one at 0; highscore reads 8 after
        // these two saves at 4 points.
        Assert.Equal(0, GameSettings.activateChallenges[0, 0, 2]);
        Assert.Equal(8, GameSettings.highscore);
        GameSettings.activateChallenges[0, 0, 1] = 2;
        // With the true argument, and again with isTreinament set, the result is false and the
        // played challenge keeps its 2.
        Assert.False(GameSettings.SaveLevelData(true));
        GameSettings.isTreinament = true;
        Assert.False(GameSettings.SaveLevelData());
        Assert.Equal(2, GameSettings.activateChallenges[0, 0, 1]);
        GameSettings.isTreinament = false;
        GameSettings.currentLevel = 1;
        GameSettings.currentChallenge = 3;
        GameSettings.activateChallenges[0, 1, 3] = 2;
        // Only the last challenge of the last level returns true; it is marked 1, currency reads
        // 50 and highscore 12, four above 8.
        Assert.True(GameSettings.SaveLevelData());
        Assert.Equal(1, GameSettings.activateChallenges[0, 1, 3]);
        Assert.Equal(50, GameSettings.currency);
        Assert.Equal(12, GameSettings.highscore);
    }
}
