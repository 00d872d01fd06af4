/*
 * Follows start-up from the logo through the Application scene to the start menu, with the served
 * sheets taken from a folder. ServedSheets copies the shipped sheets into a fresh folder and can
 * replace one of them. RunApplication boots without stored sheets, registers that folder and steps
 * up to 1000 frames until the start menu or an alert appears. The tests then check what
 * PlayerPrefs holds, the update alert, and the weekly prize reset.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    /// <summary>
    /// Reads a PlayerPrefs string as base64 and returns its UTF-8 text.
    /// </summary>
    static string Decoded(string key) { return Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString(key))); }

    /// <summary>A copy of the shipped sheets that the connector serves, with one sheet replaced.</summary>
    string ServedSheets(string sheet = null, string json = null)
    {
        string folder = Path.Combine(dataFolder, "served");
        Directory.CreateDirectory(folder);
        // Every shipped sheet is copied first and the named one is then overwritten, so the other
        // sheets stay as shipped.
        foreach (string file in Directory.GetFiles(Scenes.SheetsFolder)) File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
        if (sheet != null) File.WriteAllText(Path.Combine(folder, sheet + ".json"), json);
        return folder;
    }

    void RunApplication(string sheetsFolder)
    {
        Boot(storeSheets: false);
        Scenes.Register(sheetsFolder);
        Load("Application");
        Assert.True(Engine.StepUntil(() => ActiveScene == "StartMenuScreen" || Loaded("AlertScreen"), 1000));
        // Two extra frames give a dialog time to appear before its title and text are read.
        Engine.Step(2);
    }

    [Fact]
    public void J1_LogoPicksTheSystemLanguageThenLoadsApplication()
    {
        Application.systemLanguage = SystemLanguage.French;
        Load(Scenes.Logo);
        // After four seconds on the logo, Application has not been loaded yet, but the French
        // system language is already applied.
        Engine.StepSeconds(4);
        Assert.DoesNotContain("Application", SceneManager.loadHistory);
        Assert.Equal("fr", LocalizationController.instance.language);
        Assert.True(Engine.StepUntil(() => ActiveScene == "Application", 100));
        Assert.NotNull(Find<LoadingDataController>());
    }

    [Fact]
    public void J2_ServedSheetsAreStoredAsBase64ThenTheStartMenu()
    {
        // Served sheets are stored base64-encoded, and the replaced Bolas sheet decodes to the
        // served JSON exactly.
        RunApplication(ServedSheets("Bolas", "[{\"iconName\":\"served\"}]"));
        Assert.Equal("StartMenuScreen", ActiveScene);
        Assert.Equal("[{\"iconName\":\"served\"}]", Decoded(GameSettings.META_BALLS));
        Assert.Contains("minVersao", Decoded(GameSettings.META_SETTINGS));
        foreach (string key in new[] { GameSettings.META_POWERUPS, GameSettings.META_PROMO, GameSettings.META_RANKING_PRICES })
            Assert.StartsWith("[", Decoded(key));
        Assert.Equal(Social.PlayerName, GameSettings.playerName);
    }

    [Fact]
    public void UnreachableSheetsOnAFirstStartStoreTheDefaults()
    {
        // With no folder registered, the default sheets are stored as they are, without base64.
        RunApplication(null);
        Assert.Equal("StartMenuScreen", ActiveScene);
        Assert.Equal(Scenes.DefaultSheet("Bolas"), PlayerPrefs.GetString(GameSettings.META_BALLS));
        Assert.Equal(Scenes.DefaultSheet("Settings"), PlayerPrefs.GetString(GameSettings.META_SETTINGS));
    }

    [Fact]
    public void StoredSheetsOfTheSameVersionAreKept()
    {
        // Stored sheets are kept, including the edited ball value, when the served settings carry
        // the same version.
        Boot(storeSheets: true);
        PlayerPrefs.SetString(GameSettings.META_BALLS, "kept");
        Scenes.Register(ServedSheets());
        Load("Application");
        Assert.True(Engine.StepUntil(() => ActiveScene == "StartMenuScreen", 1000));
        Assert.Equal("kept", PlayerPrefs.GetString(GameSettings.META_BALLS));
    }

    [Fact]
    public void AnOlderAppShowsTheUpdateAlertWhoseOkOpensTheStore()
    {
        // Version 2.0.5 is below the served minimum of 2.1.0. The alert shows, and the app stays
        // in Application even after Ok.
        Application.version = "2.0.5";
        RunApplication(ServedSheets("Settings", "[{\"versao\":1,\"minVersao\":\"2.1.0\"}]"));
        Assert.Equal(LocalizationController.instance.Localize("update_app_title"), DialogTitle());
        Assert.Equal("A new version is in the store.", DialogText());
        ClickDialog("BotaoOk");
        Assert.Contains("market://details?id=com.alvilix.theblurbarbosa", Application.openedURLs);
        Assert.Equal("Application", ActiveScene);
    }

    [Fact]
    public void AWeeklyPrizeOfAnEarlierWeekIsReset()
    {
        Boot(storeSheets: false);
        GameSettings.haveRetrievePrizeThisWeek = true;
        // A date eight days back lies in an earlier week. The flag is still set right after Load
        // and is cleared once start-up reaches the menu.
        GameSettings.retrieveData = DateTime.Now.AddDays(-8).ToString("dd-MM-yyyy");
        PersistenceController.instance.SaveGameSettings();
        Scenes.Register(null);
        Load("Application");
        Assert.True(GameSettings.haveRetrievePrizeThisWeek);
        Assert.True(Engine.StepUntil(() => ActiveScene == "StartMenuScreen", 1000));
        Assert.False(GameSettings.haveRetrievePrizeThisWeek);
    }
}
