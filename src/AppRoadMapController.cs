/*
 * Builds the campaign road map from a JSON manifest loaded out of an asset bundle, then sends the
 * player into the chosen challenge. Start runs BuildMapAsync, which parses the manifest into
 * _jsonManifest, sizes the saved progress in GameSettings, loads the background, and adds one map
 * module per level with each marker wired through SetButtonListener. A marker click reaches
 * SetLevel, which copies that challenge's manifest fields into static GameSettings and calls
 * OnClickPlay to fade out and load the next scene. Every manifest and progress lookup is indexed
 * by _questCount, which is never reassigned here, so only quest entry 0 is read.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using InControl;

public class AppRoadMapController : MonoBehaviour {

	/// <summary>
	/// When set, the map is built even if GameSettings asks to jump straight into the first level.
	/// </summary>
	public bool testScene;

    /// <summary>
    /// Asset name of the manifest TextAsset inside the quests bundle.
    /// </summary>
    private string _jsonName = "levels_manifest";

    public AppRoadMapModel model;
    /// <summary>
    /// Filled by BuildMapAsync and read by UpdateLevelInfo, the button listeners, SetLevel and
    /// OnClickPlay, so none of those can run before the manifest has loaded.
    /// </summary>
    private JSONObject _jsonManifest;

    /// <summary>
    /// Width of the most recently placed map module, used to grow the scroll content by one module
    /// each time a module is appended.
    /// </summary>
    private float _imageWidth;
    /// <summary>
    /// Quest index used for every manifest lookup and as the first index into activateChallenges.
    /// </summary>
    private int _questCount = 0;
    private int _levelCount;
    private int _challengeCount;

    /// <summary>
    /// Shows the fade overlay and adds the loading screen on top before the asynchronous build
    /// starts; a full build unloads that loading scene at its end.
    /// </summary>
    private void Awake()
    {
        model.fadeFX.gameObject.SetActive(true);
        MusicController.instance.PlayMusic("StartMenu");
        SceneManager.LoadScene("InGameLoadingScreen", LoadSceneMode.Additive);
    }

    IEnumerator Start()
    {
        yield return StartCoroutine(BuildMapAsync("quests-bundle", _jsonName));
    }

    /// <summary>
    /// Each asset load returns a request that is null when it cannot start, and in that case the
    /// coroutine stops there, leaving the map partly built.
    /// </summary>
    protected IEnumerator BuildMapAsync(string assetBundleName, string assetName)
    {
        // First marker found across all modules; it is still null on the immediate-first-level
        // path, which SetLevel treats as having no button.
        MapMarkerView firstButton = null;

        var request = AssetBundles.AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(TextAsset));
        if (request == null)
            yield break;
        yield return StartCoroutine(request);

        TextAsset jsonText = request.GetAsset<TextAsset>();
        // The parsed root is indexed as an array of quest entries.
        _jsonManifest = new JSONObject(jsonText.text, -2, false, false);
        string[] hqendings = new string[_jsonManifest[_questCount]["finalEndingHQ"].Count];
        for (int i = 0; i < hqendings.Length; i++)
        {
            hqendings[i] = _jsonManifest[_questCount]["finalEndingHQ"][i].str;
        }

        // Sizes saved progress from the manifest: one quest, the number of levels, and a challenge
        // count read from level 0 only.
        GameSettings.LoadAndSetLevels(1, _jsonManifest[_questCount]["levelsInfo"].Count, _jsonManifest[_questCount]["levelsInfo"][0]["challenges"].Count, _jsonManifest[_questCount]["finalEndingScene"].str, hqendings);

        // Saved settings are loaded after the sizes are set, and only when a persistence
        // controller exists.
        if (PersistenceController.instance)
        {
            PersistenceController.instance.LoadGameSettings();
        }

        // On this path the map is never built: training mode is set and challenge 0 of level 0
        // starts without a button, so the loading scene stays until OnClickPlay's single-mode load
        // replaces every scene.
        if (GameSettings.gotoFirstLevelImmediatly && !testScene)
        {
            GameSettings.isTreinament = true;
            SetLevel(firstButton, 0, 0);
            yield break;
        }
        GameSettings.isTreinament = false;

        request = AssetBundles.AssetBundleManager.LoadAssetAsync(assetBundleName, _jsonManifest[_questCount]["backgroundMap"].str, typeof(Texture2D));
        if (request == null)
            yield break;
        yield return StartCoroutine(request);


        Texture2D texture = request.GetAsset<Texture2D>();
        // A missing texture leaves the current background sprite unchanged.
        if(texture != null)
            model.background.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));



        // Page the map opens on: the last level holding an activated challenge, unless a previous
        // play overrides it below.
        int lastLevel = 0;

        for (int l = 0; l < _jsonManifest[_questCount]["levelsInfo"].Count; l++)
        {
			RectTransform levelModule = Instantiate(model.mapModulePrefab1).GetComponent<RectTransform>();

            // The first module keeps its prefab position; each later one is placed at the last
            // child's x plus its width, and the content grows by that width. Example: with modules
            // 500 wide, the third lands 1000 to the right of the first and the content has grown
            // by 1000.
            if (model.content.transform.childCount > 0)
            {
                var transf = model.content.transform.GetChild(model.content.transform.childCount - 1);
                RectTransform last = transf.GetComponent<RectTransform>();

                var pos = last.anchoredPosition;
                // Keeps the new module's own prefab y so only x moves.
                pos.y = levelModule.anchoredPosition.y;
                pos.x = last.anchoredPosition.x + last.rect.width;

                _imageWidth = last.rect.width;

                levelModule.anchoredPosition = pos;

                var size = model.content.GetComponent<RectTransform>().rect;
                model.content.GetComponent<RectTransform>().sizeDelta = new Vector2(size.width + _imageWidth, size.height);
            }

            // Parenting with worldPositionStays false keeps the anchoredPosition set above.
            levelModule.SetParent(model.content.transform, false);
            Transform currentLevel = levelModule;

            request = AssetBundles.AssetBundleManager.LoadAssetAsync(assetBundleName, _jsonManifest[_questCount]["levelsInfo"][l]["levelIcon"].str, typeof(Texture2D));
            if (request == null)
                yield break;
            yield return StartCoroutine(request);

            texture = request.GetAsset<Texture2D>();
            if (texture != null)
                currentLevel.FindChild("Icon").GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

            SetInfoButtonListener(currentLevel.FindChild("LevelInfo").GetComponent<Button>(), l);

            int chCount = 0;
            int chID = 0;
            // Walks direct children in hierarchy order; each child with a MapMarkerView counts as
            // one challenge, so chCount is the challenge index used against activateChallenges,
            // while SetButtonListener takes its index from the object name instead.
            foreach (Transform t in currentLevel)
            {
                if (t.GetComponent<MapMarkerView>() != null)
                {
                    if (firstButton == null)
                        firstButton = t.gameObject.GetComponent<MapMarkerView>();

                    SetButtonListener(t.gameObject.GetComponent<Button>(), l);

                    // Levels are visited in order, so lastLevel ends at the highest level with any
                    // activated challenge.
                    if (GameSettings.activateChallenges[_questCount, l, chCount] == LBVAValues.CHALLENGE_STATUS_ACTIVATED)
                        lastLevel = l;

                    // Any status above zero counts as reached, so chID ends one past the last such
                    // marker; with statuses 1, 1, 2, 0 it is 3, shown as "3 / N".
                    if (GameSettings.activateChallenges[_questCount, l, chCount] > 0)
                        chID = chCount + 1;

                    chCount++;
                }

            }

            currentLevel.FindChild("LevelName").GetComponent<Text>().text = LocalizationController.instance.Localize(_jsonManifest[_questCount]["levelsInfo"][l]["levelName"].str);
            currentLevel.FindChild("ChallengePosition").GetComponent<Text>().text = (chID) + " / " + (_jsonManifest[_questCount]["levelsInfo"][l]["challenges"].Count);
        }

        // After a previous play, when lastPlayedLevel is anything but -1, the map opens on
        // GameSettings.currentLevel instead.
        if (GameSettings.lastPlayedLevel != -1)
        {
            lastLevel = GameSettings.currentLevel;
        }

        // The scroll is enabled and its Awake is called by hand only once every module sits in the
        // content; then the page callback is hooked and the start page is chosen.
        model.scroll.enabled = true;
        model.scroll.Awake();
        model.scroll.onPageChanged = UpdateLevelInfo;
        model.scroll.ChangePage(lastLevel);                                      

        
        model.fadeFX.FadeOut();


        SceneManager.UnloadScene("InGameLoadingScreen");

		CheckTutorialToShow ();

        PlayerStatusScreen.UpdatePlayerInfo();          //update player status

        // Stamina of 20 or less shows an alert, and that alert takes precedence over the rating
        // prompt.
        if (GameSettings.stamina <= 20)
        {
            AlertScreen.Alert(this, LocalizationController.instance.Localize("startmenu_low_stamina_title"), LocalizationController.instance.Localize("startmenu_low_stamina_description"));
        }
        else if (GameSettings.currentLevel > 1 && GameSettings.lastPlayedLevel != -1 && GameSettings.currentChallenge == 1 && GameSettings.activateChallenges[GameSettings.currentQuest, GameSettings.lastPlayedLevel, GameSettings.lastPlayedChallenge] == 1 && GameSettings.activateChallenges[GameSettings.currentQuest, GameSettings.currentLevel, GameSettings.currentChallenge] == LBVAValues.CHALLENGE_STATUS_ACTIVATED)
        {
            // The rating prompt needs the player past level 1, now on challenge 1, the last played
            // challenge at status 1 and the current challenge activated.
            RatingScreen.CallRating(this);
        }

        // Brings the Facebook button's icon in line with the current login and reward state.
        OnConfigFacebookButton();
    }

    /// <summary>
    /// Shows a tutorial when the last played challenge of level 0 (index 0) or of level 1 (index 1)
    /// has status 1 and the next challenge of that level is activated; both checks read quest 0
    /// directly rather than _questCount.
    /// </summary>
    private void CheckTutorialToShow()
    {
		if (GameSettings.lastPlayedChallenge == 0 && GameSettings.activateChallenges [0, 0, GameSettings.lastPlayedChallenge] == 1
			&& GameSettings.activateChallenges [0, 0, GameSettings.lastPlayedChallenge + 1] == LBVAValues.CHALLENGE_STATUS_ACTIVATED) {
			TutorialController.instance.ShowTutorial (5);
		}
		if (GameSettings.lastPlayedChallenge == 1 && GameSettings.activateChallenges [0, 1, GameSettings.lastPlayedChallenge] == 1
			&& GameSettings.activateChallenges [0, 1, GameSettings.lastPlayedChallenge + 1] == LBVAValues.CHALLENGE_STATUS_ACTIVATED) {
			TutorialController.instance.ShowTutorial (9);
		}
	}

    /// <summary>
    /// Page-change callback from the scroll: lvl is the page index, used directly as the manifest
    /// level index, so pages must follow module order.
    /// </summary>
    public void UpdateLevelInfo(int lvl)
    {
        string subtitle = _jsonManifest[_questCount]["levelsInfo"][lvl]["levelSubtitle"].str;
        subtitle = LocalizationController.instance.Localize(subtitle);

        // Only the text before the first '|' is shown; a string with no '|' is kept whole.
        subtitle = subtitle.Split('|')[0];

        model.levelText.text = subtitle;
    }

    void SetInfoButtonListener(Button button, int lvl)
    {
        // The lambda captures lvl and reads the manifest when the button is clicked, not when the
        // listener is added.
        button.onClick.AddListener(() =>
        {
            JSONObject lvlInfo = _jsonManifest[_questCount]["levelsInfo"][lvl];
            AlertScreen.Alert(this, LocalizationController.instance.Localize(lvlInfo["levelName"].str),
									LocalizationController.instance.Localize(lvlInfo["levelInfo"].str));
        });
    }


    void SetButtonListener(Button button, int lvl)
    {
        MapMarkerView btn = button.GetComponent<MapMarkerView>();
        // The challenge index comes from the object name: everything from character 9 on is parsed
        // as an integer, minus one, so a tail of "3" gives index 2; a tail that is not an integer
        // throws FormatException.
        int challenge = int.Parse(button.gameObject.name.Substring(9)) - 1;

		// Status 1 shows the marker unlocked and checked.
		if (GameSettings.activateChallenges[_questCount, lvl, challenge] == 1)
            {
                btn.isLocked = false;
                btn.isChecked = true;
            }
            else if (GameSettings.activateChallenges[_questCount, lvl, challenge] == 3)    //status 3 = should unlock!
            {                                 
                // A pending unlock is animated, then promoted to activated and saved straight
                // away, so the animation does not play again on the next visit.
                StartCoroutine(btn.UnlockChallenge());
				GameSettings.activateChallenges[_questCount, lvl, challenge] = LBVAValues.CHALLENGE_STATUS_ACTIVATED;
                PersistenceController.instance.SaveGameSettings();
            }
            else if (GameSettings.activateChallenges[_questCount, lvl, challenge] == LBVAValues.CHALLENGE_STATUS_ACTIVATED)
            {
                // Activated challenges are unlocked but not checked; any other status leaves the
                // marker's own defaults.
                btn.isLocked = false;
            }
        

        button.onClick.AddListener(() =>
        {
            SetLevel(btn, lvl, challenge);
        });
    }

    /// <summary>
    /// A null btn skips the lock check and starts the challenge directly; a locked marker only
    /// plays the back sound and shakes.
    /// </summary>
    public void SetLevel(MapMarkerView btn, int lvl, int challenge)
    {
        if (btn == null ||  !btn.isLocked)
        {
            if (btn != null)
				btn.isSelected = true;
			
            // Copies the chosen challenge's manifest fields into static GameSettings, which the
            // next scene reads.
            GameSettings.currentLevel = lvl;
            GameSettings.currentChallenge = challenge;
            JSONObject levelInfo = _jsonManifest[_questCount]["levelsInfo"][lvl];
            JSONObject challengeInfo = levelInfo["challenges"][challenge];

            GameSettings.sceneAsset = levelInfo["mainSceneAsset"].str;
            string[] hqAssets = new string[levelInfo["hqSceneAsset"].Count];
            for (int i = 0; i < hqAssets.Length; i++)
            {
                hqAssets[i] = levelInfo["hqSceneAsset"][i].str;
            }
            GameSettings.hqAsset = hqAssets;
            // Optional fields fall back when absent: the "et_name" title key, null picture and
            // opponent image, zero ball benefit and zero difference; all other fields are read
            // without a HasField check.
            GameSettings.missionTitle = challengeInfo.HasField("missionTitle") ? challengeInfo["missionTitle"].str : "et_name";    
            GameSettings.missionPic = challengeInfo.HasField("missionPicture") ? challengeInfo["missionPicture"].str : null;    
            GameSettings.missionDescription = challengeInfo["missionDescriptionID"].str;    
            GameSettings.gameTimer = (int)challengeInfo["gameTimer"].i;
            GameSettings.difficultInitialRange = challengeInfo["minDistanceOfBasket"].f;
            GameSettings.difficultFinalRange = challengeInfo["maxDistanceOfBasket"].f;
			GameSettings.haveOpponent = challengeInfo["haveOpponent"].b;
			GameSettings.opponentBallID = (int) challengeInfo["opponentBallID"].i;
			GameSettings.opponentThrowHability = challengeInfo["opponentThrowHability"].f;
			GameSettings.opponentDelay = challengeInfo["opponentDelay"].f;
			GameSettings.opponentImage = challengeInfo.HasField ("opponentImage") ? challengeInfo ["opponentImage"].str : null;

            GameSettings.initialPoints = (int) challengeInfo["initialPoints"].i;
            GameSettings.initialOpponentPoints = (int)challengeInfo["initialOpponentPoints"].i;
            GameSettings.initialBallBenefit = challengeInfo.HasField("initialBallBenefit") ? challengeInfo["initialBallBenefit"].f : 0;

            GameSettings.objectiveWinOpponent = challengeInfo["objectiveWinOpponent"].b;
            GameSettings.objectivePoints = (int)challengeInfo["objectivePoints"].i;
			GameSettings.objectiveSequence = (int) challengeInfo["objectiveSequence"].i;
            GameSettings.objectivePowerUps = (int)challengeInfo["objectivePowerUps"].i;
            GameSettings.objectiveDifference = challengeInfo.HasField("objectiveDifference") ? (int)challengeInfo["objectiveDifference"].i : 0;

			GameSettings.rewardBallID = (int) challengeInfo["rewardBallID"].i;
			GameSettings.rewardPowerupID = (int) challengeInfo["rewardPowerupID"].i;              

			OnClickPlay();
			MusicController.instance.PlaySound("Ok", false);
        }
		else {
			MusicController.instance.PlaySound("Back", false);
			btn.ShakeChallenge();
		}
    }

    /// <summary>
    /// Records the challenge, then fades out and picks the next scene inside the fade callback.
    /// </summary>
    public void OnClickPlay()
    {
        // Recorded before the fade; CheckTutorialToShow and the rating check read it when the map
        // is rebuilt.
        GameSettings.lastPlayedChallenge = GameSettings.currentChallenge;

        model.fadeFX.FadeIn(() =>
        {
            // -1 means no HQ scene. hqShowInChallenge is indexed by the current challenge, and an
            // entry there becomes both the trigger challenge and pageCount. Example: with entries
            // [0, 3], challenge 0 reads 0, which matches, so HQStory loads; challenge 1 reads 3,
            // which does not match, so CoreLoopGame loads.
            int challengeToShowHQ = -1;
            JSONObject hqShowInChallenge = _jsonManifest[_questCount]["levelsInfo"][GameSettings.currentLevel]["hqShowInChallenge"];
            if (GameSettings.currentChallenge < hqShowInChallenge.Count)
            {
                challengeToShowHQ = (int)hqShowInChallenge[GameSettings.currentChallenge].i;
                GameSettings.pageCount = challengeToShowHQ;
            }
            
            // Training mode never shows HQ.
            if (!GameSettings.isTreinament && GameSettings.currentChallenge == challengeToShowHQ)
                SceneManager.LoadScene("HQStory", LoadSceneMode.Single);
            else
                SceneManager.LoadScene("CoreLoopGame", LoadSceneMode.Single);

            // A single-mode LoadScene finishes on a later frame, so these lines still run after
            // the call.
            GameSettings.lastPlayedLevel = GameSettings.currentLevel;

            PlayerStatusScreen.instance.ClearPlayerStatus();
        });
    }

    public void OnClickBackToMenu()
    {
        MusicController.instance.PlaySound("Back", false);

		model.fadeFX.FadeIn(() =>
		{
	        PlayerStatusScreen.instance.ClearPlayerStatus();

	        SceneManager.LoadScene("StartMenuScreen", LoadSceneMode.Single);
		});
    }

    /// <summary>
    /// The store opens as an additive overlay on top of the map.
    /// </summary>
    public void OnClickStore()
    {   
        MusicController.instance.PlaySound("Ok", false);
        SceneManager.LoadScene("EquipAndShopScreen", LoadSceneMode.Additive);
    }

	/// <summary>
	/// Logged out: logs in, and only the first successful login grants 200 currency, refreshes the
	/// status bar and saves. Logged in: logs out. The button is reconfigured in both branches.
	/// </summary>
	public void OnClickFacebookConnect() {
		if (!model.facebook.IsLoggedIn ()) {
			MusicController.instance.PlaySound("Ok", false);
			model.facebook.FBLogin((val) => {
				if(val && !GameSettings.haveEarnedByLoginOnFacebook) {
					GameSettings.haveEarnedByLoginOnFacebook = true;
					GameSettings.currency += 200;
					PlayerStatusScreen.UpdatePlayerInfo();
					PersistenceController.instance.SaveGameSettings();
				}
				OnConfigFacebookButton();
			});	
		}
		else {
			MusicController.instance.PlaySound("Back", false);
			model.facebook.FBLogout();
			OnConfigFacebookButton();
		}	
	}

    /// <summary>
    /// Uses the first-connect icon until the login reward is earned, then the disconnected or
    /// connected icon. After that, the label child is destroyed and the button shrinks to 70x70,
    /// and the null check makes this happen only once.
    /// </summary>
    private void OnConfigFacebookButton()
    {
        if (!model.facebook.IsLoggedIn())
        {
            if (!GameSettings.haveEarnedByLoginOnFacebook)
            {
                model.facebookConnectButton.transform.FindChild("Icon").GetComponent<Image>().sprite = model.facebook_first_connect;
            }
            else {
                model.facebookConnectButton.transform.FindChild("Icon").GetComponent<Image>().sprite = model.facebook_disconnected;
                if(model.facebookConnectButton.GetComponentInChildren<Text>() != null)
                {
                    Destroy(model.facebookConnectButton.GetComponentInChildren<Text>().gameObject);
                    model.facebookConnectButton.GetComponent<RectTransform>().sizeDelta = new Vector2(70, 70);
                }
            }
        }
        else
        {
            model.facebookConnectButton.transform.FindChild("Icon").GetComponent<Image>().sprite = model.facebook_connected;
            if (model.facebookConnectButton.GetComponentInChildren<Text>() != null)
            {
                Destroy(model.facebookConnectButton.GetComponentInChildren<Text>().gameObject);
                model.facebookConnectButton.GetComponent<RectTransform>().sizeDelta = new Vector2(70, 70);
            }
        }
    }
}
