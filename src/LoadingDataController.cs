/*
 * Runs the loading screen: after a fade and a sign-in attempt, it compares the remote settings
 * sheet with the copy cached in PlayerPrefs. It then either shows an update alert, downloads the
 * settings plus four more sheets, or keeps the cache, before opening the start menu scene. Cached
 * data lives in PlayerPrefs under "metaDataLBVA_" keys as Base64 of UTF-8 JSON, and the model's
 * default strings are written when a download fails or nothing is cached. Each download starts
 * only from the previous one's callback, so the sheets arrive one at a time and StartMenuGame runs
 * once after the last. StartMenuGame then resets weekly and video flags in GameSettings from
 * stored dates.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
using System;
using UnityEngine.Analytics;
using System.Globalization;

public class LoadingDataController : MonoBehaviour
{
    public LoadingDataModel model;

    /// <summary>
    /// Settings array decoded from the PlayerPrefs cache in OnCompleteSignIn, used later to decide
    /// whether the remote settings are newer than what is stored.
    /// </summary>
    private JsonData[] _prefsSettingsData;

    void Start()
    {
        model.fadeFx.gameObject.SetActive(true);
        PersistenceController.instance.LoadGameSettings();
        model.loadingTxt.gameObject.SetActive(true);
        model.tipTxt.gameObject.SetActive(true);
        // Sign-in starts only after the fade-out finishes, and its result arrives in
        // OnCompleteSignIn.
        model.fadeFx.FadeOut(delegate ()
        {
            model.gps.GPSSignIn(OnCompleteSignIn);
        });
    }

    public void OnCompleteSignIn(bool success)
    {
        // A failed sign-in leaves the player name unchanged, but loading continues either way.
        if (success)
        {

            GameSettings.playerName = Social.localUser.userName;
        }

        // The cache is stored as Base64 of a UTF-8 JSON array, so it is decoded in the reverse
        // order of how HandleSpreadsheetSettingsData writes it.
        string metaDataBase64 = PlayerPrefs.GetString("metaDataLBVA_Settings");
        byte[] metaDataBase64ToBytes = System.Convert.FromBase64String(metaDataBase64);
        string metaDataDecoded = System.Text.Encoding.UTF8.GetString(metaDataBase64ToBytes);

        _prefsSettingsData = JsonMapper.ToObject<JsonData[]>(metaDataDecoded);

        model.loadingTxt.text = LocalizationController.instance.Localize("loading_settings");
        // HandleSpreadsheetSettingsData receives the response text and a flag that is true when
        // the connection failed.
        model.gsfu.Connect("Settings", HandleSpreadsheetSettingsData);
    }

    public void HandleSpreadsheetSettingsData(string response, bool connectionError)
    {
        if (!connectionError)
        {
            JsonData[] jsonVars = JsonMapper.ToObject<JsonData[]>(response);

            // Both version strings need at least three dot-separated integer parts, or the
            // indexing or int.Parse throws.
            int appVersion = int.Parse(Application.version.Split('.')[0]);
            int appSmallVersion = int.Parse(Application.version.Split('.')[1]);
            int appRcVersion = int.Parse(Application.version.Split('.')[2]);

            int minVersion = int.Parse(jsonVars[0]["minVersao"].ToString().Split('.')[0]);
            int minSmallVersion = int.Parse(jsonVars[0]["minVersao"].ToString().Split('.')[1]);
            int minRcVersion = int.Parse(jsonVars[0]["minVersao"].ToString().Split('.')[2]);

            // Parts are compared from major to patch, and a later part decides only when every
            // earlier part is equal. For app 1.4.2 and "minVersao" 1.5.0 the majors match and 5 >
            // 4, so an update is required. For app 1.5.0 and 1.4.9, 4 is not above 5 and not
            // equal, so the result is false and the patch is never checked.
            bool hasUpdate = minVersion > appVersion ? true : false;

            if (minVersion == appVersion)
            {
                hasUpdate = minSmallVersion > appSmallVersion ? true : false;

                if (minSmallVersion == appSmallVersion)
                {
                    hasUpdate = minRcVersion > appRcVersion ? true : false;
                }
            }

            if (hasUpdate)
            {
                
                // This branch never calls StartMenuGame, so loading stops at the alert, whose
                // callback opens the store page.
                AlertScreen.Alert(this, LocalizationController.instance.Localize("update_app_title"), LocalizationController.instance.Localize("update_app_description"), 0, delegate () {
                    Application.OpenURL("market://details?id=com.alvilix.theblurbarbosa");
                });

            }else if (model.forceLoadSpreadsheet || (_prefsSettingsData == null || _prefsSettingsData.Length == 0) || int.Parse(jsonVars[0]["versao"].ToString()) > int.Parse(_prefsSettingsData[0]["versao"].ToString()))
            {
                // Reached when the model forces a refresh, when no settings are cached, or when
                // the first row's remote "versao" is higher than the cached one. The settings are
                // saved re-serialized with JsonMapper, while the other sheets are saved as their
                // raw response text.
                byte[] bytesToEncode = System.Text.Encoding.UTF8.GetBytes(JsonMapper.ToJson(jsonVars));
                string encodedText = System.Convert.ToBase64String(bytesToEncode);

                PlayerPrefs.SetString("metaDataLBVA_Settings", encodedText);
                PlayerPrefs.Save();

                model.loadingTxt.text = LocalizationController.instance.Localize("loading_balls");
                // Each sheet is requested from inside the previous callback, so the requests run
                // strictly in sequence. A failure in one only swaps that key to its model default
                // before the chain continues.
                model.gsfu.Connect("Bolas", delegate (string resp2, bool connectionError2) {
                    if (!connectionError2)
                    {
                        bytesToEncode = System.Text.Encoding.UTF8.GetBytes(resp2);
                        encodedText = System.Convert.ToBase64String(bytesToEncode);

                        PlayerPrefs.SetString("metaDataLBVA_Balls", encodedText);
                        PlayerPrefs.Save();
                    }
                    else
                    {
                        PlayerPrefs.SetString("metaDataLBVA_Balls", model.default_balls);
                        PlayerPrefs.Save();
                    }

                    model.loadingTxt.text = LocalizationController.instance.Localize("loading_powerups");
                    model.gsfu.Connect("PowerUps", delegate (string resp3, bool connectionError3) {
                        if (!connectionError3)
                        {
                            bytesToEncode = System.Text.Encoding.UTF8.GetBytes(resp3);
                            encodedText = System.Convert.ToBase64String(bytesToEncode);

                            PlayerPrefs.SetString("metaDataLBVA_PowerUps", encodedText);
                            PlayerPrefs.Save();
                        }
                        else
                        {
                            PlayerPrefs.SetString("metaDataLBVA_PowerUps", model.default_powerups);
                            PlayerPrefs.Save();
                        }

                        model.loadingTxt.text = LocalizationController.instance.Localize("loading_store");
                        model.gsfu.Connect("Promocoes", delegate (string resp4, bool connectionError4) {
                            if (!connectionError4)
                            {
                                bytesToEncode = System.Text.Encoding.UTF8.GetBytes(resp4);
                                encodedText = System.Convert.ToBase64String(bytesToEncode);

                                // IAPController.InitializePurchasing loads this key through
                                // PersistenceController and registers a consumable product for
                                // each row that has "promoCode".
                                PlayerPrefs.SetString("metaDataLBVA_Coins", encodedText);
                                PlayerPrefs.Save();
                            }
                            else
                            {
                                PlayerPrefs.SetString("metaDataLBVA_Coins", model.default_promos);
                                PlayerPrefs.Save();
                            }


                            model.loadingTxt.text = LocalizationController.instance.Localize("loading_store");
                            model.gsfu.Connect("LeaderboardPrices", delegate (string resp5, bool connectionError5) {
                                if (!connectionError5)
                                {
                                    bytesToEncode = System.Text.Encoding.UTF8.GetBytes(resp5);
                                    encodedText = System.Convert.ToBase64String(bytesToEncode);

                                    PlayerPrefs.SetString("metaDataLBVA_RankingPrices", encodedText);
                                    PlayerPrefs.Save();
                                }
                                else
                                {
                                    PlayerPrefs.SetString("metaDataLBVA_RankingPrices", model.default_rankingPrices);
                                    PlayerPrefs.Save();
                                }
                                // Runs once, after the fifth sheet, whether or not that request
                                // failed.
                                StartMenuGame();
                            });
                            
                        });
                    });
                });
            }
            else
            {
                if (_prefsSettingsData == null || _prefsSettingsData.Length == 0)
                {
                    HandleDefaultSettingsData();
                }
                // Cached settings are current, so no sheet is downloaded.
                StartMenuGame();
            }
        }
        else
        {
            // On a connection error the cache is kept if present, and defaults are written only
            // when nothing usable was cached.
            if (_prefsSettingsData == null || _prefsSettingsData.Length == 0)
            {
                HandleDefaultSettingsData();
            }
            StartMenuGame();
        }
    }

    /// <summary>
    /// Overwrites all five cache keys with the model defaults and saves once. Because the settings
    /// key is replaced too, the next run compares against the default "versao".
    /// </summary>
    private void HandleDefaultSettingsData()
    {
        PlayerPrefs.SetString("metaDataLBVA_Settings", model.default_settings);
        PlayerPrefs.SetString("metaDataLBVA_Balls", model.default_balls);
        PlayerPrefs.SetString("metaDataLBVA_PowerUps", model.default_powerups);
        PlayerPrefs.SetString("metaDataLBVA_Coins", model.default_promos);
        PlayerPrefs.SetString("metaDataLBVA_RankingPrices", model.default_rankingPrices);
        PlayerPrefs.Save();
    }

    private void StartMenuGame()
    {
        // The first-run date is stored once and never changed here; an empty string means the key
        // was never set.
        string initialTime = PlayerPrefs.GetString("metaDataLBVA_InitialTime");
        if (initialTime == string.Empty || initialTime == null)
        {
            initialTime = DateTime.Now.ToString("dd-MM-yyyy");
            PlayerPrefs.SetString("metaDataLBVA_InitialTime", initialTime);
            PlayerPrefs.Save();
        }

        GameSettings.initialData = initialTime;
        GameSettings.todayData = DateTime.Now.ToString("dd-MM-yyyy");

        // Counts back to the previous Saturday: Sunday gives 1 and Saturday gives 7, so on a
        // Wednesday (4) actualDate is the preceding Saturday at the current time of day.
        double days = 1;

        string dayOfWeek = DateTime.Now.DayOfWeek.ToString();
        switch (dayOfWeek)
        {
            case "Sunday":
                days = 1;
                break;
            case "Monday":
                days = 2;
                break;
            case "Tuesday":
                days = 3;
                break;
            case "Wednesday":
                days = 4;
                break;
            case "Thursday":
                days = 5;
                break;
            case "Friday":
                days = 6;
                break;
            case "Saturday":
                days = 7;
                break;
        }

        DateTime actualDate = DateTime.Now.AddDays(-days);
        // retrieveData and lastDateWatchVideo must be in dd-MM-yyyy form or ParseExact throws.
        // Parsed dates carry midnight, so a retrieveDate on that Saturday still counts as earlier
        // once any time has passed that day.
        DateTime retrieveDate = System.DateTime.ParseExact(GameSettings.retrieveData, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);

        int daysComparation = retrieveDate.CompareTo(actualDate);

        // A prize retrieved before that Saturday belongs to an earlier week, so the weekly flag is
        // cleared.
        if (daysComparation < 0)
        {
            GameSettings.haveRetrievePrizeThisWeek = false;
        }

        DateTime lastDate = System.DateTime.ParseExact(GameSettings.lastDateWatchVideo, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
        // The flag clears once three days have passed. With lastDate on the 10th and now the 13th
        // at 08:00, the shifted date is the 10th at 08:00, which is not earlier than the 10th at
        // midnight, so the comparison is at least 0.
        int timeComparation = DateTime.Now.AddDays(-3).CompareTo(lastDate);

        if(timeComparation >= 0)
        {
            Debug.Log("daysComparation " + timeComparation);
            GameSettings.haveWatchedSomething = false;
        }

        SceneManager.LoadScene("StartMenuScreen");
    }
}
