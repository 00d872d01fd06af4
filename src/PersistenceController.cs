/*
 * Keeps one game-wide component alive across scenes that stores the static GameSettings state, the
 * current language and the audio volumes in PlayerPrefs and reads them back. SaveGameSettings
 * builds a JSON object in model._data, Base64-encodes its UTF-8 text and stores it under a single
 * key. LoadGameSettings reverses those steps and copies each field back into GameSettings, so the
 * two methods must agree on field names and on the flattened quest/level/challenge order.
 * ResetGameData clears progress and saves in reset mode, and LoadMetaData decodes other Base64
 * JSON arrays kept in PlayerPrefs for the shop code.
 */
using UnityEngine;
using TMPro;
using System;
using UnityEngine.SceneManagement;
using LitJson;

/// <summary>
/// This class is responsible for control almost all game data
/// This data include control if a level of a quest has been beated or unlocked
/// The data is saved locally in the player preferences
/// </summary>
public class PersistenceController : MonoBehaviour {

    /// <summary>
    /// The make one instance of a object a singleton pattern
    /// </summary>
    private static PersistenceController _instance;
    /// <summary>
    /// Lazy accessor for when Awake has not yet run: it searches the loaded scenes for a controller
    /// and marks the one found to survive scene loads. It returns null if no controller exists
    /// anywhere.
    /// </summary>
    public static PersistenceController instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<PersistenceController>();
                if (_instance != null) {
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }
            return _instance;
        }
    }

    public PersistenceModel model;

    private GameObject _loadingScreen;

    /// <summary>
    /// The first controller to wake becomes the instance; any later copy, such as one placed in a
    /// scene loaded afterwards, destroys its own GameObject so only one survives.
    /// </summary>
    private void Awake() {
        if (_instance == null) {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        } else if (this != _instance) {
            Destroy(gameObject);
        }
    }

    void Update() {
        // On Android the back button arrives as Escape. It opens a yes/no alert, and confirming
        // calls the activity's moveTaskToBack through Java, which sends the app to the background
        // instead of quitting it.
        if (Input.GetKeyUp(KeyCode.Escape) && Application.platform == RuntimePlatform.Android) {
            AlertScreen.Alert(this, LocalizationController.instance.Localize("startmenu_button_exit_alert_title"), LocalizationController.instance.Localize("startmenu_button_exit_alert_text"), AlertScreen.ALERT_YN, null, delegate {
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                currentActivity.Call<bool>("moveTaskToBack", true); // go to home
            }, null);
            
        }
    }

    public void SaveGameSettings(bool resetLevels = false) {

        // haveGameSaved records whether an earlier save exists; it decides below whether the
        // stored challenge data can be carried over.
        bool haveGameSaved = true;
        string metaData = PlayerPrefs.GetString("metaDataLBVA_GameplaySave");
        if (metaData == string.Empty || metaData == null) {
            haveGameSaved = false;
        }
        
        byte[] tempByte = System.Convert.FromBase64String(metaData);

        string decodedMetaData = System.Text.Encoding.UTF8.GetString(tempByte);

        // The previous save is parsed only so that its activateChallenges field can be copied when
        // the in-memory array is null.
        JSONObject localData = new JSONObject(decodedMetaData);


        JSONObject allBalls = new JSONObject(JSONObject.Type.ARRAY);
        for (int i = 0; i < GameSettings.buyedBalls.Count; i++) {
            allBalls.Add(GameSettings.buyedBalls[i]);
        }

        JSONObject allPows = new JSONObject(JSONObject.Type.ARRAY);
        for (int i = 0; i < GameSettings.buyedPowerUps.Length; i++) {
            allPows.Add(GameSettings.buyedPowerUps[i]);
        }

        // The three-dimensional array is flattened with k changing fastest. With maxLevel 3 and
        // maxChallenge 2, cell [1,2,0] lands at index (1*3+2)*2+0 = 10, and LoadGameSettings walks
        // the same loops to read it back.
        JSONObject allQuests = new JSONObject(JSONObject.Type.ARRAY);
        if (GameSettings.activateChallenges != null) {
            for (int i = 0; i < GameSettings.maxQuests; i++) {
                for (int j = 0; j < GameSettings.maxLevel; j++) {
                    for (int k = 0; k < GameSettings.maxChallenge; k++) {

                        allQuests.Add(GameSettings.activateChallenges[i , j , k]);
                    }
                }
            }
        }

        JSONObject allTutorials = new JSONObject(JSONObject.Type.ARRAY);
        for (int i = 0; i < GameSettings.tutorialShowed.Count; i++) {
            allTutorials.Add(GameSettings.tutorialShowed[i]);
        }

        //Create the JSON structure and save the game information

        model._data = new JSONObject();
        model._data.AddField("language", LocalizationController.instance.language);
        model._data.AddField("currentBall", GameSettings.currentBall);
        model._data.AddField("currentQuest", GameSettings.currentQuest);
        model._data.AddField("currentLevel", GameSettings.currentLevel);
        model._data.AddField("currentChallenge", GameSettings.currentChallenge);
        model._data.AddField("currency", GameSettings.currency);
        model._data.AddField("highscore", GameSettings.highscore);
        model._data.AddField("stamina", GameSettings.stamina);
        model._data.AddField("haveBuyedSomething", GameSettings.haveBuyedSomething);
        model._data.AddField("initialData", GameSettings.initialData);
        model._data.AddField("gotoFirstLevelImmediatly", GameSettings.gotoFirstLevelImmediatly);
        model._data.AddField("haveRetrievePrizeThisWeek", GameSettings.haveRetrievePrizeThisWeek);
        model._data.AddField("retrieveData", GameSettings.retrieveData);
        model._data.AddField("haveWatchedSomething", GameSettings.haveWatchedSomething);
        model._data.AddField("lastDateWatchVideo", GameSettings.lastDateWatchVideo);
        model._data.AddField("haveEarnedByLoginOnFacebook", GameSettings.haveEarnedByLoginOnFacebook);

        model._data.AddField("buyedBalls", allBalls);
        model._data.AddField("buyedPowerUps", allPows);
        model._data.AddField("tutorialShowed", allTutorials);
        // Three cases: the in-memory array is written; if it is null, a save exists and this is
        // not a reset, the stored array is kept; otherwise the field is left out, which is how
        // ResetGameData wipes challenge progress.
        if (GameSettings.activateChallenges != null) {
            model._data.AddField("activateChallenges", allQuests);
        }
        else if (haveGameSaved && !resetLevels) {
            model._data.AddField("activateChallenges", localData["activateChallenges"]);
        }
        

        //Prepare to convert the information to String
        byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(model._data.ToString());
        //Convert it to a string with Base64 encode and save it as metaData
        string encodedMetaData = System.Convert.ToBase64String(plainTextBytes);
        PlayerPrefs.SetString("metaDataLBVA_GameplaySave", encodedMetaData);

        // Volumes are kept as separate float keys outside the JSON, so LoadGameSettings does not
        // restore them.
        PlayerPrefs.SetFloat("metaDataLBVA_MusicConfig", MusicController.instance.musicsSource.volume);
        PlayerPrefs.SetFloat("metaDataLBVA_AudioConfig", MusicController.instance.audioVolume);

        //Force save metadata
        PlayerPrefs.Save();

    }

    /// <summary>
    /// With no stored save it returns at once and leaves GameSettings untouched. Fields read
    /// without a HasField check must be present in the save; the guarded ones keep their current
    /// values when absent.
    /// </summary>
    public void LoadGameSettings(bool force = false) {
        var encodedMetaData = PlayerPrefs.GetString("metaDataLBVA_GameplaySave");
        if (encodedMetaData == string.Empty || encodedMetaData == null) return;
        byte[] tempByte = System.Convert.FromBase64String(encodedMetaData);
        string decodedMetaData = System.Text.Encoding.UTF8.GetString(tempByte);
        model._data = new JSONObject(decodedMetaData);

        GameSettings.currentBall = (int)model._data["currentBall"].i;
        GameSettings.currentQuest = (int)model._data["currentQuest"].i;
        GameSettings.currentLevel = (int)model._data["currentLevel"].i;
        GameSettings.currentChallenge = (int)model._data["currentChallenge"].i;
        GameSettings.currency = (int)model._data["currency"].i;
        GameSettings.highscore = (int)model._data["highscore"].i;
        GameSettings.stamina = model._data["stamina"].f;
        GameSettings.haveBuyedSomething = model._data["haveBuyedSomething"].b;
        GameSettings.initialData = model._data["initialData"].str;

        if (model._data.HasField("gotoFirstLevelImmediatly"))
            GameSettings.gotoFirstLevelImmediatly = model._data["gotoFirstLevelImmediatly"].b;

        if (model._data.HasField("haveRetrievePrizeThisWeek"))
            GameSettings.haveRetrievePrizeThisWeek = model._data["haveRetrievePrizeThisWeek"].b;

        if (model._data.HasField("retrieveData"))
            GameSettings.retrieveData = model._data["retrieveData"].str;

        // lastDateWatchVideo is read only when haveWatchedSomething is present, because
        // SaveGameSettings always writes the two fields together.
        if (model._data.HasField("haveWatchedSomething")) {
            GameSettings.haveWatchedSomething = model._data["haveWatchedSomething"].b;
            GameSettings.lastDateWatchVideo = model._data["lastDateWatchVideo"].str;
        }

        if (model._data.HasField("haveEarnedByLoginOnFacebook"))
            GameSettings.haveEarnedByLoginOnFacebook = model._data["haveEarnedByLoginOnFacebook"].b;

        LocalizationController.instance.language = model._data["language"].str;

        // New lists are created so that loaded entries replace the current ones instead of being
        // appended to them.
        GameSettings.buyedBalls = new System.Collections.Generic.List<int>();

        for (int i = 0; i < model._data["buyedBalls"].Count; i++) {
            GameSettings.buyedBalls.Add((int)model._data["buyedBalls"][i].i);

        }

        // buyedPowerUps is filled in place rather than reallocated, so the stored count must not
        // exceed its length. Slots past the stored count keep their current values.
        for (int i = 0; i < model._data["buyedPowerUps"].Count; i++) {
            GameSettings.buyedPowerUps[i] = (int)model._data["buyedPowerUps"][i].i;

        }

        GameSettings.tutorialShowed = new System.Collections.Generic.List<int>();

        for (int i = 0; i < model._data["tutorialShowed"].Count; i++) {
            GameSettings.tutorialShowed.Add((int)model._data["tutorialShowed"][i].i);

        }

        // Challenge progress is loaded only into an array that already exists, so the caller must
        // allocate activateChallenges before loading.
        if (GameSettings.activateChallenges == null) return;
        
        int current = 0;
        
        for (int i = 0; i < GameSettings.maxQuests; i++) {
            for (int j = 0; j < GameSettings.maxLevel; j++) {
                for (int k = 0; k < GameSettings.maxChallenge; k++) {
                    // current advances only when a stored entry exists, so a missing field or a
                    // short array leaves the remaining cells at their current values.
                    if (model._data["activateChallenges"] != null && model._data["activateChallenges"][current] != null) {
                        GameSettings.activateChallenges[i, j, k] = (int)model._data["activateChallenges"][current].i;
                        current++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only progress is reset: currency, bought balls, power-ups, language and the one-off flags
    /// are kept. Nulling activateChallenges together with resetLevels = true makes the save drop
    /// the stored challenge data.
    /// </summary>
    public void ResetGameData() {
        GameSettings.currentBall = 0;
        GameSettings.currentQuest = 0;
        GameSettings.currentLevel = 0;
        GameSettings.currentChallenge = 0;
        GameSettings.activateChallenges = null;

        GameSettings.highscore = 0;
        GameSettings.stamina = 100.0f;

        GameSettings.tutorialShowed = new System.Collections.Generic.List<int>();

        GameSettings.gotoFirstLevelImmediatly = true;

        PlayerPrefs.SetInt("metaDataLBVA_Rating", 0);

        SaveGameSettings(true);
    }

    /// <summary>
    /// Reads the Base64 string stored under the given key, decodes it to UTF-8 JSON and maps it to
    /// an array of LitJson JsonData; the shop calls it with "metaDataLBVA_PowerUps".
    /// </summary>
    public JsonData[] LoadMetaData(string meta) {
        string encodedMetaData = PlayerPrefs.GetString(meta);
        byte[] tempByte = System.Convert.FromBase64String(encodedMetaData);
        string decodedMetaData = System.Text.Encoding.UTF8.GetString(tempByte);
        return JsonMapper.ToObject<JsonData[]>(decodedMetaData);
    }

    private void ShowLoadingScreen() {
        _loadingScreen = Instantiate(model.loadingScreenPrefab);
        // The prefab is parented under the object named "Canvas"; passing false keeps its local
        // layout values instead of its world position.
        _loadingScreen.transform.SetParent(GameObject.Find("Canvas").transform, false);
    }

    private void HideLoadingScreen() {
        Destroy(_loadingScreen);
    }

}
