// The engine's part for the first scenes: what the logo scene, "Application", "StartMenuScreen" and
// the alert and rating scenes they open hold, as their scene files would, with the helpers that build
// UI objects.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds only static builders: Register maps each scene name to one of them, and the other methods
/// make the GameObjects that scene needs, through Add, Child and Canvas.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The name Program loads first; Register stores the logo builder under this same constant.
    /// </summary>
    public const string Logo = "000Logo";

    /// <summary>
    /// BuildMusic turns each name into a half-second AudioClip stored under that name in the
    /// controller's sfxs, so a sound name that is not listed here has no entry.
    /// </summary>
    public static readonly string[] Sounds = { "Alert", "Alert10sec", "Back", "ChainBreak", "CoinJingle", "Countdown", "CountdownStart",
        "DefeatJingle", "HittingBasket", "HittingFloor", "HittingRing", "LogoJingle", "Ok", "Pause", "PlayerPoint", "PowerUpUse",
        "PowerUp_stamina", "PowerUp_bigger_rim", "PowerUp_bigger_rim2", "PowerUp_slow_motion", "PowerUp_freeze", "ThrowingBall",
        "Unpause", "VictoryJingle", "breathing", "moneyBuy" };

    /// <summary>
    /// Each name becomes a 60-second clip in the controller's musics and is played on a looping
    /// AudioSource.
    /// </summary>
    public static readonly string[] Musics = { "StartMenu", "Level1", "Level2", "Endgame" };

    /// <summary>
    /// Worked out again on every read from Application.streamingAssetsPath, e.g.
    /// "&lt;streamingAssets&gt;/sheets"; Program hands it to Register.
    /// </summary>
    public static string SheetsFolder { get { return Path.Combine(Application.streamingAssetsPath, "sheets"); } }

    /// <summary>Describes the first scenes, with the spreadsheet connector pointed at a folder.</summary>
    public static void Register(string sheetsFolder)
    {
        // The builders are stored, not run, so a scene's objects are made only when its builder is
        // invoked.
        Engine.scenes[Logo] = BuildLogo;
        // The lambda captures sheetsFolder, which reaches SpreadsheetConnector.folder only once
        // "Application" is built.
        Engine.scenes["Application"] = () => BuildApplication(sheetsFolder);
        Engine.scenes["StartMenuScreen"] = BuildStartMenu;
        // The alert and rating scenes share one layout and differ only in the names of their three
        // buttons.
        Engine.scenes["AlertScreen"] = () => BuildDialog("BotaoOk", "BotaoNao", "BotaoSim");
        Engine.scenes["RateScreen"] = () => BuildDialog("Botao1", "Botao2", "Botao3");
    }

    /// <summary>What the alert and rating scenes hold: a title, a text and three buttons.</summary>
    public static void BuildDialog(string a, string b, string c)
    {
        Canvas canvas = Canvas();
        // Nesting is Canvas/AlertPannel, with the title at BackgroundBox/TituloRoxo/Titulo and
        // Aviso directly under the panel.
        Transform pannel = Child("AlertPannel", canvas.transform).transform;
        Add<Text>("Titulo", Child("TituloRoxo", Child("BackgroundBox", pannel).transform).transform);
        Add<Text>("Aviso", pannel);
        // Buttons are added in argument order, so the first name is the first button child.
        foreach (string name in new[] { a, b, c }) Add<Button>(name, pannel);
    }

    /// <summary>
    /// Every object gets a RectTransform. Asking for Transform or RectTransform returns that
    /// existing transform instead of adding one, and a null parent leaves the object at the root.
    /// </summary>
    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        // worldPositionStays is false, so the child keeps a zero local position under its parent.
        if (parent != null) go.transform.SetParent(parent, false);
        return typeof(T) == typeof(Transform) || typeof(T) == typeof(RectTransform) ? (T)(Component)go.transform : go.AddComponent<T>();
    }

    /// <summary>
    /// A plain UI node with no component besides its RectTransform, used as a holder or panel.
    /// </summary>
    public static GameObject Child(string name, Transform parent) { return Add<RectTransform>(name, parent).gameObject; }

    public static Canvas Canvas(string name = "Canvas")
    {
        var canvas = Add<Canvas>(name);
        // A 1080 by 1920 portrait reference, and the canvas is given the same size.
        canvas.gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1080, 1920);
        return canvas;
    }

    public static FadeImage Fade(Transform parent)
    {
        var fade = Add<Image>("Fade", parent).gameObject.AddComponent<FadeImage>();
        // The fade starts inactive, so nothing covers the screen until a script turns it on.
        fade.gameObject.SetActive(false);
        return fade;
    }

    public static void BuildLogo()
    {
        var localization = new GameObject("LocalizationController").AddComponent<LocalizationController>();
        // These four codes sit alongside SystemLanguageOf, which yields Portuguese, Spanish,
        // French or English.
        localization.acceptedLanguages = new[] { "pt-BR", "en", "es", "fr" };
        BuildMusic();
        Canvas canvas = Canvas();
        Image logo = Add<Image>("Logo", canvas.transform);
        // The logo image starts hidden; HCLogoView gets it through its logo field.
        logo.gameObject.SetActive(false);
        canvas.gameObject.AddComponent<HCLogoView>().logo = logo;
    }

    public static MusicController BuildMusic()
    {
        var music = new GameObject("MusicController").AddComponent<MusicController>();
        music.musicsSource = music.gameObject.AddComponent<AudioSource>();
        music.musicsSource.loop = true;
        music.musics = new ObjectDictionary();
        music.sfxs = new ObjectDictionary();
        foreach (string m in Musics) music.musics[m] = new AudioClip { name = m, length = 60 };
        foreach (string s in Sounds) music.sfxs[s] = new AudioClip { name = s, length = 0.5f };
        // Volume starts at full, 1.
        music.audioVolume = 1;
        return music;
    }

    public static string DefaultSheet(string sheet)
    {
        // Reads <streamingAssets>/sheets/<sheet>.json as bytes and returns them Base64, the form
        // LoadingDataModel keeps its defaults in; "Bolas" reads Bolas.json. It reads from
        // streamingAssetsPath whatever folder Register was given, and File.ReadAllBytes throws
        // when the file is absent, so a missing sheet stops the scene build.
        return Convert.ToBase64String(File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, "sheets", sheet + ".json")));
    }

    public static void BuildApplication(string sheetsFolder)
    {
        var persistence = new GameObject("PersistenceController").AddComponent<PersistenceController>();
        persistence.model = new PersistenceModel { loadingScreenPrefab = Engine.Asset(() => new GameObject("LoadingScreen", typeof(RectTransform))) };
        var gps = new GameObject("GooglePlayServiceController").AddComponent<GooglePlayServiceController>();
        Canvas canvas = Canvas();
        var connector = new GameObject("SpreadsheetConnector").AddComponent<SpreadsheetConnector>();
        // This is where Register's folder takes effect.
        connector.folder = sheetsFolder;
        var loading = new GameObject("LoadingDataController").AddComponent<LoadingDataController>();
        // All five default sheets are read from disk as this scene is built, not when they are
        // used.
        loading.model = new LoadingDataModel
        {
            fadeFx = Fade(canvas.transform),
            loadingTxt = Add<Text>("LoadingText", canvas.transform),
            tipTxt = Add<Text>("TipText", canvas.transform),
            gps = gps,
            gsfu = connector,
            default_settings = DefaultSheet("Settings"),
            default_balls = DefaultSheet("Bolas"),
            default_powerups = DefaultSheet("PowerUps"),
            default_promos = DefaultSheet("Promocoes"),
            default_rankingPrices = DefaultSheet("LeaderboardPrices")
        };
        // Both texts start hidden.
        loading.model.loadingTxt.gameObject.SetActive(false);
        loading.model.tipTxt.gameObject.SetActive(false);
    }

    public static PlayerStatusScreen BuildPlayerStatus(Transform parent)
    {
        var status = Add<PlayerStatusScreen>("PlayerStatus", parent);
        status.playerStatusHolder = Child("PlayerHolder", status.transform);
        status.energyHolder = Child("EnergyHolder", status.transform);
        status.currencyHolder = Child("CurrencyHolder", status.transform);
        status.playerName = Add<Text>("Name", status.playerStatusHolder.transform);
        status.highscore = Add<Text>("Highscore", status.playerStatusHolder.transform);
        status.starIcon = Add<Image>("Star", status.playerStatusHolder.transform);
        status.currency = Add<Text>("Currency", status.currencyHolder.transform);
        status.staminaBar = Add<Image>("StaminaBar", status.energyHolder.transform);
        // Width 0 and height 20, so the bar starts empty.
        status.staminaBar.rectTransform.sizeDelta = new Vector2(0, 20);
        status.staminaParticle = status.energyHolder.AddComponent<ParticleSystem>();
        return status;
    }

    public static void BuildStartMenu()
    {
        Canvas canvas = Canvas();
        // Facebook, Google Play and push notifications share this one GameObject.
        var services = new GameObject("Services");
        var facebook = services.AddComponent<FacebookController>();
        var gps = services.AddComponent<GooglePlayServiceController>();
        var notifications = services.AddComponent<PushNotificationController>();
        var menu = new GameObject("AppStartMenuController").AddComponent<AppStartMenuController>();
        menu.model = new AppStartMenuModel
        {
            startPannel = Child("StartPannel", canvas.transform),
            gameModePannel = Child("GameModePannel", canvas.transform),
            fadeFx = Fade(canvas.transform),
            notifController = notifications,
            facebook = facebook,
            gps = gps
        };
        // The player status sits on the same canvas as the menu panels.
        BuildPlayerStatus(canvas.transform);
    }

    /// <summary>The system's language, as the engine reports it.</summary>
    public static SystemLanguage SystemLanguageOf(System.Globalization.CultureInfo culture)
    {
        // Only the two-letter code counts: "pt-BR" and "pt-PT" both give "pt", so Portuguese; "de"
        // or the invariant culture's "iv" fall back to English.
        switch (culture.TwoLetterISOLanguageName)
        {
            case "pt": return SystemLanguage.Portuguese;
            case "es": return SystemLanguage.Spanish;
            case "fr": return SystemLanguage.French;
            default: return SystemLanguage.English;
        }
    }
}
