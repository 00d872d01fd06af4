// The engine's part for the tests: a fresh game for each test, the scenes the tests load, and helpers.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    static readonly System.Collections.Generic.Dictionary<FieldInfo, object> initial = typeof(GameSettings).Assembly.GetTypes()
        .Where(t => !t.IsGenericTypeDefinition)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .ToDictionary(f => f, f => Copy(f.GetValue(null)));

    /// <summary>The game's static state as it was when the game started.</summary>
    static object Copy(object value)
    {
        if (value is Array a) return a.Clone();
        if (value is System.Collections.IList list && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), list);
        return value;
    }

    protected GameTest()
    {
        Debug.echo = false;
        Engine.Reset();
        Engine.scenes.Clear();
        foreach (var pair in initial) pair.Key.SetValue(null, Copy(pair.Value));
        Application.persistentDataPath = dataFolder;
        Application.platform = RuntimePlatform.Android;
        Application.systemLanguage = SystemLanguage.English;
        Application.version = "1.0.0";
        UnityEngine.Random.InitState(7);
        Scenes.Register(Scenes.SheetsFolder);
        MenuScenes.Register();
        MatchScene.Register();
        ShopScene.Register();
        ScreenScenes.Register();
    }

    public void Dispose()
    {
        if (Directory.Exists(dataFolder)) Directory.Delete(dataFolder, true);
    }

    /// <summary>The DontDestroyOnLoad services that the logo and Application scenes leave, with the sheets stored.</summary>
    protected void Boot(string language = "en", bool storeSheets = true)
    {
        Engine.scenes["Boot"] = () =>
        {
            Scenes.BuildLogo();
            new GameObject("PersistenceController").AddComponent<PersistenceController>().model = new PersistenceModel();
            Scenes.Canvas("BootCanvas");
            MenuScenes.Tutorials();
        };
        Engine.LoadNow("Boot");
        Engine.Step();
        StopLogo();
        LocalizationController.instance.StartCoroutine(LocalizationController.instance.LoadFromAssetBundle());
        Engine.Step();
        LocalizationController.instance.language = language;
        if (storeSheets)
            foreach (var sheet in new[] { ("Settings", GameSettings.META_SETTINGS), ("Bolas", GameSettings.META_BALLS), ("PowerUps", GameSettings.META_POWERUPS), ("Promocoes", GameSettings.META_PROMO), ("LeaderboardPrices", GameSettings.META_RANKING_PRICES) })
                PlayerPrefs.SetString(sheet.Item2, Scenes.DefaultSheet(sheet.Item1));
    }

    static void StopLogo()
    {
        foreach (HCLogoView logo in UnityEngine.Object.FindObjectsOfType<HCLogoView>()) UnityEngine.Object.Destroy(logo.gameObject);
        Engine.Step();
    }

    /// <summary>The frames that building the map and a comic take: each asset they load is ready a frame later.</summary>
    protected const int MapFrames = 12, ComicFrames = 6;

    /// <summary>Loads a scene the way the end of a frame would, and runs its first frames.</summary>
    protected void Load(string scene, LoadSceneMode mode = LoadSceneMode.Single, int frames = 2)
    {
        Engine.LoadNow(scene, mode);
        Engine.Step(frames);
    }

    protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    protected static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

    protected static bool Loaded(string scene) { return SceneManager.GetSceneByName(scene).isLoaded; }

    /// <summary>The text of a scene's dialog, and its buttons by name.</summary>
    protected static Transform DialogPannel(string scene)
    {
        return SceneManager.GetSceneByName(scene).GetRootGameObjects().First(g => g.name == "Canvas").transform.Find("AlertPannel");
    }

    protected static string DialogText(string scene = "AlertScreen") { return DialogPannel(scene).Find("Aviso").GetComponent<Text>().text; }

    protected static string DialogTitle(string scene = "AlertScreen") { return DialogPannel(scene).Find("BackgroundBox/TituloRoxo/Titulo").GetComponent<Text>().text; }

    protected static void ClickDialog(string button, string scene = "AlertScreen")
    {
        DialogPannel(scene).Find(button).GetComponent<Button>().onClick.Invoke();
        Engine.Step();
    }

    /// <summary>A saved game as the persistence controller writes it, with these challenge statuses.</summary>
    protected static void SaveProgress(int[] statuses, bool firstTime = false)
    {
        GameSettings.LoadAndSetLevels(1, 2, 4, "FinalScene", new[] { "FinalMagazine_01" });
        for (int i = 0; i < statuses.Length; i++) GameSettings.activateChallenges[0, i / 4, i % 4] = statuses[i];
        GameSettings.gotoFirstLevelImmediatly = firstTime;
        PersistenceController.instance.SaveGameSettings();
        GameSettings.activateChallenges = null;
    }
}
