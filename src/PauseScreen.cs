/*
 * Runs the pause menu: it loads the current music and sound volumes into two sliders and sends
 * slider changes back to MusicController. It shows the localized mission title and description and
 * reports a pause event to Unity Analytics. Leaving the level asks for confirmation first, then
 * restores time, saves and loads the road map.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using System;
using System.Collections.Generic;

public class PauseScreen : MonoBehaviour {

    public Slider musicSlider;
    public Slider audioSlider;

    public Text missionTitle;
    public Text missionDescription; 

    private static Action so;

    // Use this for initialization
    void Start() {

        // Values are set before the listeners are added, so this initial sync does not call the
        // volume setters.
        musicSlider.value = MusicController.instance.musicsSource.volume;
        audioSlider.value = MusicController.instance.audioVolume;

        missionTitle.text = LocalizationController.instance.Localize(GameSettings.missionTitle);
        missionDescription.text = LocalizationController.instance.Localize(GameSettings.missionDescription);

        // Records the level, the challenge and the seconds since the level loaded.
        Analytics.CustomEvent("playerPauseLevel", new Dictionary<string, object> {
                { "level", GameSettings.currentLevel },
                { "challenge", GameSettings.currentChallenge},
                { "time",  Time.timeSinceLevelLoad}
            });

        musicSlider.onValueChanged.AddListener((float a) => {
            MusicController.instance.OnChangeMusicVolume(musicSlider.value);
        });

        audioSlider.onValueChanged.AddListener((float a) => {
            MusicController.instance.OnChangeAudioVolume(audioSlider.value);
        });

    }

    public void OnClickBackToMenu() {
        // Only the yes callback acts; restoring timeScale to 1 keeps the road map from starting
        // with a stopped or slowed clock.
        AlertScreen.Alert(this, LocalizationController.instance.Localize("pause_alert_title"), LocalizationController.instance.Localize("pause_alert_text"), AlertScreen.ALERT_YN, null, () => {
            Time.timeScale = 1f;
            PersistenceController.instance.SaveGameSettings(false);
            SceneManager.LoadScene("RoadMapScreen", LoadSceneMode.Single);
        });
    }
}
