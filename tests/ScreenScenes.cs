// The engine's part for the configuration and credits screens.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the configuration and credits scenes, wiring each screen's fields to new children of its
/// own canvas.
/// </summary>
public static class ScreenScenes
{
    public static void Register()
    {
        Engine.scenes["ConfigurationScreen"] = Configuration;
        Engine.scenes["CreditsScreen"] = Credits;
    }

    static void Configuration()
    {
        Canvas canvas = Scenes.Canvas("ConfigurationCanvas");
        var config = canvas.gameObject.AddComponent<ConfigurationScreen>();
        config.configurationScreen = Scenes.Child("Configuration", canvas.transform);
        config.creditsScreen = Scenes.Child("Credits", canvas.transform);
        // Credits start hidden, so the configuration part shows first.
        config.creditsScreen.SetActive(false);
        config.facebook = canvas.gameObject.AddComponent<FacebookController>();
        config.fbTextBtn = Scenes.Add<Text>("FacebookText", config.configurationScreen.transform);
        config.musicSlider = Scenes.Add<Slider>("Music", config.configurationScreen.transform);
        config.audioSlider = Scenes.Add<Slider>("Audio", config.configurationScreen.transform);
        config.notificationSlider = Scenes.Add<Slider>("Notification", config.configurationScreen.transform);
        // Slider and dropdown changes call the screen's toggle methods and ignore the value that
        // the event passes.
        config.notificationSlider.onValueChanged.AddListener(v => config.ToggleNotification());
        config.languageDropdown = Scenes.Add<Dropdown>("Language", config.configurationScreen.transform);
        config.languageDropdown.onValueChanged.AddListener(v => config.ToggleLanguages());
        var title = Scenes.Add<LocalizationText>("Title", config.configurationScreen.transform);
        // The title is a LocalizationText keyed by the ID set here.
        title.localizationID = "startmenu_stamina";
    }

    static void Credits()
    {
        Canvas canvas = Scenes.Canvas("CreditsCanvas");
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1080, 800);
        var credits = canvas.gameObject.AddComponent<CreditsScreen>();
        credits.content = Scenes.Child("Content", canvas.transform);
        ((RectTransform)credits.content.transform).sizeDelta = new Vector2(1080, 2000);
        credits.speed = 50;
        credits.delay = 1;
    }
}
