/*
 * Runs the settings screen, whose scene BackToMenu unloads by name. Start syncs the controls with
 * the current language, Facebook login, music and sound volumes and push state. It also logs an
 * analytics event and hooks up the two volume sliders. The public methods are button handlers that
 * change language, notifications or Facebook login, switch between the settings and credits
 * panels, or ask before wiping saved data.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class ConfigurationScreen : MonoBehaviour
{
    public Text fbTextBtn;
    public FacebookController facebook;
    public GameObject creditsScreen, configurationScreen;
    public Slider musicSlider;
    public Slider audioSlider;
    public Slider notificationSlider;
    public Dropdown languageDropdown;

    void Start()
    {
        // The dropdown index must follow the order of acceptedLanguages, because ToggleLanguages
        // reads the array at the chosen index. If the current language isn't in the array, the
        // dropdown keeps its default.
        for (int i = 0; i < LocalizationController.instance.acceptedLanguages.Length; i++)
        {
            if (LocalizationController.instance.acceptedLanguages[i] == LocalizationController.instance.language)
            {
                languageDropdown.value = i;
                break;
            }
        }
        
        string customEvent = "openConfiguration";
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        // Records the name of whichever scene is active when this screen starts.
        eventData.Add ("whereSceneWasLoaded", SceneManager.GetActiveScene().name);
        Analytics.CustomEvent(customEvent, eventData);
        
        if (facebook.IsLoggedIn())
        {
            fbTextBtn.text = LocalizationController.instance.Localize("configuration_facebook_disconnect");
        }
        else
        {
            fbTextBtn.text = LocalizationController.instance.Localize("configuration_facebook_connect");
        }

        // Slider values are set before the listeners are added, so this setup doesn't call back
        // into MusicController.
        musicSlider.value = MusicController.instance.musicsSource.volume;
        audioSlider.value = MusicController.instance.audioVolume;

        musicSlider.onValueChanged.AddListener(delegate(float arg0)
        {
            MusicController.instance.OnChangeMusicVolume(musicSlider.value);
        });

        audioSlider.onValueChanged.AddListener(delegate(float arg0)
        {
            MusicController.instance.OnChangeAudioVolume(audioSlider.value);
        });

        Debug.Log("setando valor da notificação: " + PushNotificationController.pushIsActive);
        // Push state maps to 1 for on and 0 for off; ToggleNotification reads it back the same
        // way.
        notificationSlider.value = PushNotificationController.pushIsActive ? 1 : 0;
    }

    public void ToggleLanguages()
    {
        MusicController.instance.PlaySound("Ok");
        // Every active LocalizationText reloads so the new language shows at once. The Facebook
        // label is set from code, so it is localized again here by hand.
        LocalizationController.instance.language = LocalizationController.instance.acceptedLanguages[languageDropdown.value];
        LocalizationText[] txts = FindObjectsOfType<LocalizationText>();
        foreach (LocalizationText t in txts)
        {
            t.LoadText();
        }

        if (facebook.IsLoggedIn())
        {
            fbTextBtn.text = LocalizationController.instance.Localize("configuration_facebook_disconnect");
        }
        else
        {
            fbTextBtn.text = LocalizationController.instance.Localize("configuration_facebook_connect");
        }
    }

    public void ToggleNotification(){
        MusicController.instance.PlaySound("Ok");
        // Only a value of exactly 1 counts as on, and both the subscription and the static flag
        // are set from that same test.
        OneSignal.SetSubscription(notificationSlider.value == 1.0f);
        PushNotificationController.pushIsActive = notificationSlider.value == 1.0f;
    }

    public void ToggleFacebookConnection()
    {
        // The label is switched right after FBLogin is called, without waiting for its result.
        if (!facebook.IsLoggedIn())
        {
            MusicController.instance.PlaySound("Ok");
            facebook.FBLogin(null);
            fbTextBtn.text = LocalizationController.instance.Localize("configuration_facebook_disconnect");
        }
        else
        {
            MusicController.instance.PlaySound("Back");
            facebook.FBLogout();
            fbTextBtn.text = LocalizationController.instance.Localize("configuration_facebook_connect");
        }
    }

    public void ToggleToCredits()
    {
        MusicController.instance.PlaySound("Ok");
        creditsScreen.SetActive(true);
        configurationScreen.SetActive(false);
    }

    public void ToggleToConfiguration()
    {
        MusicController.instance.PlaySound("Ok");
        creditsScreen.SetActive(false);
        configurationScreen.SetActive(true);
    }

    public void BackToMenu()
    {
        // Game settings are saved before the scene unloads.
        PersistenceController.instance.SaveGameSettings();
        MusicController.instance.PlaySound("Back");
        SceneManager.UnloadScene("ConfigurationScreen");
    }

    public void PrivacyPolicy(string url)
    {
        MusicController.instance.PlaySound("Ok");
        Application.OpenURL(url);
    }

    public void RestartGame()
    {
        // Only the Yes callback is given, so No just closes the alert. On Yes the data is reset,
        // and StartMenuScreen is loaded in single mode, which replaces all open scenes.
        AlertScreen.Alert(this,
            LocalizationController.instance.Localize("configuration_restart_alert_title"),
            LocalizationController.instance.Localize("configuration_restart_alert_text"),
            AlertScreen.ALERT_YN,
            cby: () =>
        {
            PersistenceController.instance.ResetGameData();
            SceneManager.LoadScene("StartMenuScreen");
        });
    }
}
