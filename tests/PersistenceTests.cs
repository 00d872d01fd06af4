/*
 * Checks that GameSettings survive a save: values changed after SaveGameSettings come back from
 * LoadGameSettings, including the language set at Boot, and ResetGameData clears the challenge
 * table so that a reload starts over at the first challenge. A second test releases Escape and
 * expects the leave dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PersistenceTests : GameTest
{
    [Fact]
    public void J32_SavedGameComesBackAfterChangesAndResetClearsProgress()
    {
        Boot("fr");
        GameSettings.LoadAndSetLevels(1, 2, 4, "FinalScene", new string[0]);
        GameSettings.activateChallenges[0, 0, 1] = 3;
        GameSettings.currency = 321;
        GameSettings.buyedBalls = new List<int> { 0, 2 };
        GameSettings.buyedPowerUps[4] = 6;
        GameSettings.tutorialShowed = new List<int> { 5 };
        PersistenceController.instance.SaveGameSettings();

        // Every saved value is overwritten here, so each assert below shows that it came back from
        // the save.
        GameSettings.currency = 0;
        GameSettings.buyedBalls = new List<int> { 0 };
        GameSettings.buyedPowerUps[4] = 0;
        GameSettings.tutorialShowed = new List<int>();
        GameSettings.activateChallenges[0, 0, 1] = 0;
        LocalizationController.instance.language = "en";
        PersistenceController.instance.LoadGameSettings();

        Assert.Equal(321, GameSettings.currency);
        Assert.Equal(new List<int> { 0, 2 }, GameSettings.buyedBalls);
        Assert.Equal(6, GameSettings.buyedPowerUps[4]);
        Assert.Equal(new List<int> { 5 }, GameSettings.tutorialShowed);
        Assert.Equal(3, GameSettings.activateChallenges[0, 0, 1]);
        Assert.Equal("fr", LocalizationController.instance.language);

        // After the reset the table must be sized again before loading; the reload marks the first
        // challenge with 2, leaves the second at 0 and asks to go to the first level at once.
        PersistenceController.instance.ResetGameData();
        Assert.Null(GameSettings.activateChallenges);
        GameSettings.LoadAndSetLevels(1, 2, 4, "FinalScene", new string[0]);
        PersistenceController.instance.LoadGameSettings();
        Assert.Equal(2, GameSettings.activateChallenges[0, 0, 0]);
        Assert.Equal(0, GameSettings.activateChallenges[0, 0, 1]);
        Assert.True(GameSettings.gotoFirstLevelImmediatly);
    }

    [Fact]
    public void AndroidBackAsksToLeave()
    {
        Boot();
        Input.ReleaseKey(KeyCode.Escape);
        Engine.Step(2);
        Assert.Equal("Do you want to leave the game?", DialogText());
    }
}
