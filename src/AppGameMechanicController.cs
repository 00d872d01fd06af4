/*
 * Runs one basketball match scene from setup to the game-over screen. Awake resets the shared
 * GameSettings counters and shows a loading scene. StartGameAsync then loads the court, the ball
 * materials, the opponent and the power-up assets from asset bundles, and builds the power-up
 * picker. In training the countdown starts right after the fade; otherwise OnClickStartPlay moves
 * the camera, and its completion calls CallStartCountdown, which runs the HUD countdown and then
 * StartTheGame. The HUD timer ends play through OnTimerCountdownFinish, which waits in
 * CheckThrowingBalls for balls in flight, scores the result with CheckWinningStatus and loads the
 * game-over scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AssetBundles;
using System.Linq;
using LitJson;

//
// APP GAMEPLAY
//

public class AppGameMechanicController : MonoBehaviour
{
    //JSON
    private JsonData[] _powerUpsData;

    //Development Only
    private enum Level
    {
        NoLevel = 0,

        court000Trainning = 1,

        court001Gasperi = 2,

        court002SP = 3,

        court004SF = 4,

        court005League = 5,

        court006AlienTerritory = 6,

        court007UFO = 7
    };
    [SerializeField]
    private Level debugLevelSelect;

    //Power up sprites
    private List<Sprite> _powerUpSprites;
    /// <summary>
    /// Stays null when there is no opponent or no opponent image, and is passed to the HUD as it
    /// is.
    /// </summary>
    private Sprite _opponentSprite;


    public Button editorThrowButton;

    public InitialSettingsHUDView initialHUD;

    public AppGameMechanicModel model;

    /// <summary>
    /// Handle to the HUD timer coroutine, kept so CheckThrowingBalls can stop it once the result is
    /// fixed; it is replaced when a tie extends the time.
    /// </summary>
    private Coroutine _gameTimerCoroutine;
    private Coroutine _finishGameCoroutine;
    /// <summary>
    /// Guards CheckThrowingBalls so the timer ending and an early win check can't both open the
    /// game-over screen.
    /// </summary>
    private bool _gameIsOver;

    private bool _isVerifyingBalls;


    /// <summary>
    /// GameSettings fields are static and outlive the scene, so every counter from the previous
    /// match is zeroed before setup. The loading scene is added on top and stays until
    /// StartGameAsync unloads it after all assets are in.
    /// </summary>
    private void Awake()
    {
        model.fadeImage.gameObject.SetActive(true);

        _gameIsOver = false;
        _isVerifyingBalls = false;

        //Reset setup for game
        GameSettings.points = 0;
        GameSettings.throws = 0;
        GameSettings.hitThrows = 0;
        GameSettings.combos = 0;
        GameSettings.maxCombos = 0;
        GameSettings.selectedPowerUps = new List<int>();
        GameSettings.sessionCurrency = 0;
        GameSettings.usedPowerups = 0;
        GameSettings.diffCoinsMultiplier = 1;
        GameSettings.finishGameStatus = LBVAValues.GAME_STATUS_PLAYING;
        GameSettings.comboSequence = 0;
        GameSettings.maxComboSequence = 0;
        GameSettings.opponentComboSequence = 0;


        //Set Gravity
        Physics.gravity = new Vector3(0, -50, 0);

        //Show Black Screen
        SceneManager.LoadScene("InGameLoadingScreen", LoadSceneMode.Additive);
    }

    /// <summary>
    /// Start runs as a coroutine and waits for the whole async setup; the editor-only throw button
    /// is destroyed first.
    /// </summary>
    private IEnumerator Start()
    {
        Destroy(editorThrowButton.gameObject);

        //Start Game
        yield return StartCoroutine(StartGameAsync());
    }

    /// <summary>
    /// Loads everything the match needs in this order: court scene, player ball, opponent ball and
    /// portrait, power-up icons, then sky and mission assets. Any load request that comes back null
    /// ends the coroutine at once, so the later steps, including unloading the loading scene and
    /// the fade, don't run.
    /// </summary>
    protected IEnumerator StartGameAsync()
    {
        //Start fading first
        model.mainCamera.enabled = false;
        model.initialCamera.enabled = true;
        model.gameHUDView.SetActive(false);
        model.initialSettingsView.SetActive(true);
        model.tutorialInGame.SetActive(false);
        model.playerBall.model.character.GetComponent<Animator>().enabled = false;

        // The bundle name is one-based: currentLevel 0 loads "level1-bundle", and the music played
        // later is "Level1".
        AssetBundleLoadOperation request = AssetBundleManager.LoadLevelAsync("level" + (GameSettings.currentLevel+1) + "-bundle", GameSettings.sceneAsset, true);

        if (request == null){
            yield break;
        }

        yield return StartCoroutine(request);

        JsonData[] ballData = PersistenceController.instance.LoadMetaData("metaDataLBVA_Balls");
        // GameSettings.currentBall is used as an index into the ball metadata array, not as an id
        // looked up by value.
        JsonData playerBallData = ballData[GameSettings.currentBall];


        string material = playerBallData["materialName"].ToString();

        AssetBundleLoadAssetOperation ballrequest = AssetBundleManager.LoadAssetAsync("balls-bundle", material, typeof(Material));


        if (ballrequest == null)
        {
            yield break;
        }

        yield return StartCoroutine(ballrequest);

        model.playerBall.model.basketBallView.GetComponent<MeshRenderer>().material = ballrequest.GetAsset<Material>();
        model.playerBall.SetGravity(float.Parse(playerBallData["velocidade"].ToString()));
        model.playerBall.model.forceXMultiplier = float.Parse(playerBallData["precisao"].ToString());
        model.playerBall.model.staminaCost = 0;
        model.playerBall.stamina = 80;

        //HACK to activate particle effect of ball
        Transform ballTransform = model.playerBall.model.basketBallView.transform;
        // The effect child is found by the name "fx_" plus the ball's icon name; a ball without
        // such a child gets no effect.
        Transform ballFx = ballTransform.FindChild("fx_" + playerBallData["iconName"].ToString());
        if (ballFx != null)
        {
            ballFx.gameObject.SetActive(true);
            ballFx.GetComponent<ParticleSystem>().Play();
        }

        //Instantiate opponent prefabs
        if (GameSettings.haveOpponent) {
            JsonData opponentBallData = ballData[GameSettings.opponentBallID];

            material = opponentBallData["materialName"].ToString();

            ballrequest = AssetBundleManager.LoadAssetAsync("balls-bundle", material, typeof(Material));
            if (ballrequest == null)
            {
                yield break;
            }

            yield return StartCoroutine(ballrequest);

            model.opponentBall.model.basketBallView.GetComponent<MeshRenderer>().material = ballrequest.GetAsset<Material>();
            model.opponentBall.SetGravity(float.Parse(opponentBallData["velocidade"].ToString()));
            model.opponentBall.model.forceXMultiplier = float.Parse(opponentBallData["precisao"].ToString());
            model.opponentBall.model.staminaCost = 0;
            model.IAInput.model.delayTime = GameSettings.opponentDelay;
            model.IAInput.model.randomXTrace = new Vector2(-GameSettings.opponentThrowHability, GameSettings.opponentThrowHability);
            
            //HACK to activate particle effect of ball
            ballTransform = model.opponentBall.model.basketBallView.transform;
            ballFx = ballTransform.FindChild("fx_" + opponentBallData["iconName"].ToString());
            if (ballFx != null)
            {
                ballFx.gameObject.SetActive(true);
                ballFx.GetComponent<ParticleSystem>().Play();
            }

            //Save Image to display
            if (GameSettings.opponentImage != null)
            {
                AssetBundleLoadAssetOperation imagerequest = AssetBundleManager.LoadAssetAsync("quests-bundle", GameSettings.opponentImage, typeof(Texture2D));
                if (imagerequest == null)
                {
                    yield break;
                }

                yield return StartCoroutine(imagerequest);

                Texture2D t = imagerequest.GetAsset<Texture2D>();
                _opponentSprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            }
        }

        // The picker panel is hidden while its modules are built and is shown again only if at
        // least one module was added.
        model.powerupsSelectionContent.transform.parent.parent.gameObject.SetActive(false);

        _powerUpsData = PersistenceController.instance.LoadMetaData("metaDataLBVA_PowerUps");


        float imageWidth = 0;
        _powerUpSprites = new List<Sprite>();
        
        // One sprite is added per metadata row, in order, even for power-ups the player hasn't
        // bought, so _powerUpSprites lines up with power-up ids when CallStartCountdown reads it.
        for (int i=0; i < _powerUpsData.Length; i++)
        {
            string iconShop = _powerUpsData[i]["iconNameShop"].ToString();
            string icon = _powerUpsData[i]["iconName"].ToString();

            // The shop icon feeds the picker module, while the plain icon becomes the in-game HUD
            // sprite.
            AssetBundleLoadAssetOperation iconShopRequest = AssetBundleManager.LoadAssetAsync("powerups-bundle", iconShop, typeof(Texture2D));
            if (iconShopRequest == null)
            {
                yield break;
            }

            yield return StartCoroutine(iconShopRequest);

            AssetBundleLoadAssetOperation iconRequest = AssetBundleManager.LoadAssetAsync("powerups-bundle", icon, typeof(Texture2D));
            if (iconRequest == null)
            {
                yield break;
            }

            yield return StartCoroutine(iconRequest);

            Texture2D tempTex = iconRequest.GetAsset<Texture2D>();
            _powerUpSprites.Add(Sprite.Create(tempTex, new Rect(0, 0, tempTex.width, tempTex.height), new Vector2(0.5f, 0.5f)));

            // A picker module is built only for power-ups whose bought quantity is nonzero.
            if (GameSettings.buyedPowerUps[i] != 0)
            {
                PowerUpSelectionModuleView module = Instantiate(model.powerupSelectionPrefab).GetComponent<PowerUpSelectionModuleView>();
                module.SetModule(i, iconShopRequest.GetAsset<Texture2D>(), LocalizationController.instance.Localize(_powerUpsData[i]["localizationNameID"].ToString()), GameSettings.buyedPowerUps[i], OnTogglePowerUp);
                imageWidth += module.GetComponent<RectTransform>().rect.width + model.powerupSelectionSpace;
                
                // Modules are laid out in a row: each new one sits at the last child's x plus that
                // child's width and the spacing, while the first keeps the prefab's position. With
                // 100-wide modules and spacing 10, three modules land at x, x+110 and x+220, and
                // imageWidth totals 330.
                if (model.powerupsSelectionContent.transform.childCount > 0)
                {
                    Transform lastTransf= model.powerupsSelectionContent.transform.GetChild(model.powerupsSelectionContent.transform.childCount - 1);
                    RectTransform last = lastTransf.GetComponent<RectTransform>();
                    Vector2 pos = last.anchoredPosition;
                    pos.x += last.rect.width + model.powerupSelectionSpace;
                    module.GetComponent<RectTransform>().anchoredPosition = pos;
                }
                
                // Parenting with worldPositionStays false keeps the anchoredPosition set just
                // above.
                module.transform.SetParent(model.powerupsSelectionContent.transform, false);
            }
        }

        // The content is sized to the row width and reset to the origin, so scrolling starts at
        // the first module.
        model.powerupsSelectionContent.GetComponent<RectTransform>().sizeDelta = new Vector2(imageWidth, 0);
        model.powerupsSelectionContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        //Set state of selected powerups
        if (model.powerupsSelectionContent.transform.childCount > 0)
        {
            
            model.powerupsSelectionContent.transform.parent.parent.gameObject.SetActive(true);
        }

        // Copying into RenderSettings.skybox changes the current skybox material's properties
        // rather than swapping the material; UpdateEnvironment then refreshes the ambient lighting
        // to match. skyMaterials is indexed by currentChallenge.
        RenderSettings.skybox.CopyPropertiesFromMaterial(model.skyMaterials[GameSettings.currentChallenge]);
        DynamicGI.UpdateEnvironment();

        //Turn off scene
        SceneManager.UnloadScene("InGameLoadingScreen");

        MusicController.instance.PlayMusic("Level" + (GameSettings.currentLevel+1));

        //Show Begin screen ui if not a treinament
        if (GameSettings.isTreinament)
        {
            // Training skips the settings screen and the camera move: the main camera is enabled,
            // and CallStartCountdown runs when the fade ends.
            model.initialSettingsView.SetActive(false);
            model.initialCamera.GetComponent<Animator>().enabled = false;
            model.mainCamera.enabled = true;
            model.fadeImage.FadeOut(CallStartCountdown);
        }
        else
        {
            //Populamos as variáveis do objetivo
            if(GameSettings.missionPic != null && GameSettings.missionPic != string.Empty)
            {
                // The mission picture is optional; a null or empty name leaves model.missionPic as
                // it was.
                AssetBundleLoadAssetOperation imagereq = AssetBundleManager.LoadAssetAsync("quests-bundle", GameSettings.missionPic, typeof(Texture2D));
                if (imagereq == null)
                {
                    yield break;
                }

                yield return StartCoroutine(imagereq);

                Texture2D t = imagereq.GetAsset<Texture2D>();
                model.missionPic.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));

            }
            model.missionTitle.text = LocalizationController.instance.Localize(GameSettings.missionTitle);
            model.missionText.text = LocalizationController.instance.Localize(GameSettings.missionDescription);

            // Outside training, the match waits here for the player to pick power-ups and press
            // play, which calls OnClickStartPlay.
            model.fadeImage.FadeOut(() =>
            {
                initialHUD.StartAnimation();
            });
        }

        
        // Prepare runs only if the initial HUD is active and enabled at this point.
        if (initialHUD.isActiveAndEnabled)
        {
            initialHUD.Prepare();
        }
        
        

        //After all load, we need to trigger the tutorial for this fase if exists
        if(GameSettings.currentChallenge == 2 && GameSettings.activateChallenges[0,0,GameSettings.currentChallenge] == LBVAValues.CHALLENGE_STATUS_ACTIVATED)
        {
            TutorialController.instance.ShowTutorial(22,false);
        }
    }

    #region UI Functions Callback

    /// <summary>
    /// Leaves without recording any result; loading RoadMapScreen in single mode replaces this
    /// scene.
    /// </summary>
    public void OnClickBack()
    {
        //We don't record statistival data here
        MusicController.instance.PlaySound("Ok");

        SceneManager.LoadScene("RoadMapScreen");
    }

    /// <summary>
    /// Each accepted tap moves one unit of the power-up into the match: it is placed on the initial
    /// HUD, its quantity drops by one and its id is appended. Up to three picks are accepted, and
    /// later taps do nothing. The same id can be added more than once.
    /// </summary>
    public void OnTogglePowerUp(PowerUpSelectionModuleView info, bool value)
    {
        if (GameSettings.selectedPowerUps.Count < 3)
        {

            initialHUD.AddPowerupAt(info);

            info.RemoveQuantity(1);

            GameSettings.selectedPowerUps.Add(info.powerupID);

            MusicController.instance.PlaySound("Ok");
        }
    }

    /// <summary>
    /// Hides the settings screen and moves the setup camera to the play position over
    /// transitionTime. iTween calls CallStartCountdown by name on this object when the move ends,
    /// so that method must keep its name.
    /// </summary>
    public void OnClickStartPlay()
    {
        model.initialSettingsView.SetActive(false);

        model.initialCamera.GetComponent<Animator>().enabled = false;
        model.tutorialInGame.GetComponent<TutorialInGameView>().SetTutorialAlpha();
        iTween.MoveTo(model.initialCamera.gameObject, iTween.Hash("position", model.cameraPosition.position, "time", model.transitionTime, "isLocal", true, "onComplete", "CallStartCountdown", "ease", iTween.EaseType.linear, "onCompleteTarget", gameObject));
        iTween.RotateTo(model.initialCamera.gameObject, iTween.Hash("time", model.transitionTime, "isLocal", true, "rotation", new Vector3(0, 0, 0)));
    }

    /// <summary>
    /// Builds the HUD sprite list from the chosen ids through _powerUpSprites, so StartGameAsync
    /// must have finished first. The opponent panel shows only outside training, and the timer
    /// shows only outside training with gameTimer above zero. StartTheGame runs when the HUD
    /// countdown ends.
    /// </summary>
    public void CallStartCountdown()
    {
        List<Sprite> listSprites = new List<Sprite>();
        for (int i = 0; i < GameSettings.selectedPowerUps.Count; i++)
        {
            listSprites.Add(_powerUpSprites[GameSettings.selectedPowerUps[i]]);
        }

        model.gameHUD.StartHUD((GameSettings.haveOpponent && !GameSettings.isTreinament) ,( GameSettings.gameTimer > 0 && !GameSettings.isTreinament), GameSettings.selectedPowerUps, listSprites, _opponentSprite, GameSettings.initialPoints, GameSettings.initialOpponentPoints, GameSettings.gameTimer);
        model.mainCamera.enabled = true;
        model.initialCamera.enabled = false;
        model.initialCamera.gameObject.SetActive(false);
        model.gameHUDView.SetActive(true);
        model.playerBall.model.character.GetComponent<Animator>().enabled = true;

        StartCoroutine(model.gameHUD.StartCountdownToPlay(StartTheGame));
    }

    /// <summary>
    /// Enables player input and, only when there is an opponent, the AI input and the opponent
    /// ball.
    /// </summary>
    private void StartTheGame()
    {
        model.playerCanInteract = true;

        model.gameInput.gameObject.SetActive(true);

        //FAKE IA ACTIVE
        model.IAInput.gameObject.SetActive(GameSettings.haveOpponent);
        model.opponentBall.model.basketBallView.gameObject.SetActive(GameSettings.haveOpponent);

        if(model.tutorialInGame != null)
        {
            model.tutorialInGame.SetActive(true);
        }
            

        if (TutorialController.instance != null)
        {
            TutorialController.instance.ShowTutorial(20, true); // throw instructions;
        }

        //After all load, we need to trigger the tutorial for this fase if exists
        if (GameSettings.currentChallenge == 2 && GameSettings.activateChallenges[0, 0, GameSettings.currentChallenge] == LBVAValues.CHALLENGE_STATUS_ACTIVATED)
        {
            TutorialController.instance.ShowTutorial(26, true);
        }

        Action onTimerFinish = null;

        // The condition reduces to: no opponent objective, or no time limit. In those cases
        // CheckIfIsGameOver is handed to the timer, so a met objective can end the match early; in
        // a timed opponent match, only the timer ending finishes it.
        if(!GameSettings.objectiveWinOpponent || (GameSettings.objectiveWinOpponent && GameSettings.gameTimer == 0))
        {
            
            onTimerFinish = CheckIfIsGameOver;
        }

        _gameTimerCoroutine = StartCoroutine(model.gameHUD.StartTimerCountdown(() => OnTimerCountdownFinish(), onTimerFinish));
        
    }

    /// <summary>
    /// Every path that ends play comes through here; CheckThrowingBalls decides whether the match
    /// really ends.
    /// </summary>
    private void OnTimerCountdownFinish(int result = LBVAValues.GAME_RESULT_NO_ACTION)
    {
        _finishGameCoroutine = StartCoroutine(CheckThrowingBalls());
    }
    
    IEnumerator CheckThrowingBalls()
    {
        
        // Waits frame by frame while either ball is still mid-throw, so a shot already in the air
        // can count before the result is scored.
        while (model.playerBall.startThrowing  || (model.opponentBall != null && model.opponentBall.startThrowing))
        {
            yield return null;
        }

        if(!_gameIsOver)
        {
            _gameIsOver = true;

            //If is the case that both player have the same points, extend the time to try to get a result again if the type of finish is not by points, and the game have time
            if (GameSettings.objectiveWinOpponent && model.gameHUD.model.playerPoints == model.gameHUD.model.opponentPoints && GameSettings.objectiveDifference == 0 && GameSettings.objectivePoints == 0 && GameSettings.objectiveSequence == 0)
            {
                // On that tie, the timer restarts with extendedTime and no early-end callback, and
                // the game-over flag is cleared so the next timer end can finish the match.
                model.gameHUD.model.initialTimer = model.gameHUD.model.extendedTime;
                _gameTimerCoroutine = StartCoroutine(model.gameHUD.StartTimerCountdown(() => OnTimerCountdownFinish(), null, true));
                _gameIsOver = false;
                yield break;
            }

            //GO TO GAME OVER MENU!

            //In this moment, we call the CheckWinningStatus again to stored for analytics
            int won = CheckWinningStatus();

            // Only a result above zero is a win; anything else, such as the -2 set when the
            // opponent reaches a target, is recorded as a loss.
            GameSettings.finishGameStatus = (won > 0) ? GameSettings.GAME_STATUS_PLAYER_WIN : GameSettings.GAME_STATUS_PLAYER_LOSE;

            // The timer is stopped so it can't fire again after the result is fixed.
            if(_gameTimerCoroutine != null)
            {
                StopCoroutine(_gameTimerCoroutine);
            }

            //Check if opponent have combos
            //Check if player have combos
            model.court.CheckIfHasACombo();
            
            //Preparing for the final counter
            model.playerCanInteract = false;

            model.gameInput.gameObject.SetActive(false);
            model.IAInput.gameObject.SetActive(false);

            MusicController.instance.StopSound("breathing");

            // The game-over scene is added on top, so this scene and its objects stay loaded under
            // it.
            SceneManager.LoadScene("GameOverScreen", LoadSceneMode.Additive);

            _finishGameCoroutine = null;
        }
    }

    /// <summary>
    /// Ends the match early as soon as CheckWinningStatus reports anything other than playing,
    /// whether a player win or an opponent result.
    /// </summary>
    public void CheckIfIsGameOver()
    {
        int status = CheckWinningStatus();

        //If someone won in that moment. finish the game
        if(status != LBVAValues.GAME_STATUS_PLAYING)
        {
            OnTimerCountdownFinish();
        }
    }

    /// <summary>
    /// Scores the active objectives. When the opponent goal comes with a points or sequence target,
    /// the opponent reaching that target yields -2. Otherwise each active objective adds 1 when
    /// met, so the sum counts met goals, and the final check keeps play going until all are met.
    /// For example, with a points target and a power-up target where only points is met, that is
    /// one of two, so the status goes back to playing.
    /// </summary>
    public int CheckWinningStatus()
    {
        int status = LBVAValues.GAME_STATUS_PLAYING;
        int objectives = 0;
        
        if (GameSettings.objectiveWinOpponent && GameSettings.objectivePoints > 0)
        {
            status = (model.gameHUD.model.opponentPoints >= GameSettings.objectivePoints) ? -2 : LBVAValues.GAME_STATUS_PLAYING;
        }
        else if (GameSettings.objectiveWinOpponent && GameSettings.objectiveSequence > 0)
        {
            status = (GameSettings.opponentComboSequence >= GameSettings.objectiveSequence) ? -2 : LBVAValues.GAME_STATUS_PLAYING;
        }
        else if(GameSettings.objectiveWinOpponent)
        {
            // The player must lead by strictly more than the difference: with a difference of 2,
            // leading 10 to 7 meets it, while 9 to 7 does not.
            status += (model.gameHUD.model.playerPoints > model.gameHUD.model.opponentPoints + GameSettings.objectiveDifference) ? 1 : LBVAValues.GAME_STATUS_PLAYING;
            objectives++;
        }

        if (GameSettings.objectivePoints > 0)
        {
            status += (model.gameHUD.model.playerPoints >= GameSettings.objectivePoints) ? 1 : LBVAValues.GAME_STATUS_PLAYING;
            objectives++;
        }

        if (GameSettings.objectiveSequence > 0)
        {
            // Uses the best combo sequence of the match, not the current run.
            status += (GameSettings.maxComboSequence >= GameSettings.objectiveSequence) ? 1 : LBVAValues.GAME_STATUS_PLAYING;     
            objectives++;
        }

        if (GameSettings.objectivePowerUps > 0)
        {
            status += (GameSettings.usedPowerups >= GameSettings.objectivePowerUps) ? 1 : LBVAValues.GAME_STATUS_PLAYING;
            objectives++;
        }

        // The player wins only once every objective is met.
        if (status > 0 && status < objectives)
        {
            status = LBVAValues.GAME_STATUS_PLAYING;
        }

        Debug.Log(">>" + status);

        return status;
    }

    #endregion
}
