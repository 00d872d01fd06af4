// The engine's part for the match: what CoreLoopGame holds, and the animation, trigger and collision
// events that the engine would send.
using UnityEngine;
using UnityEngine.UI;

public static class MatchScene
{
    /// <summary>
    /// Maps scene names to builders, which the test engine runs when a test loads that name; the
    /// harness calls this for each new test after clearing the scene table.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["CoreLoopGame"] = Build;
        Engine.scenes["PauseScreen"] = Pause;
        Engine.scenes["GameOverScreen"] = GameOver;
    }

    /// <summary>
    /// Returns the holder and hands back its Value text through the out parameter, so one call
    /// fills both the object field and the text field of the screen.
    /// </summary>
    static GameObject Figure(string name, Transform parent, out Text text)
    {
        GameObject go = Scenes.Child(name, parent);
        text = Scenes.Add<Text>("Value", go.transform);
        return go;
    }

    /// <summary>
    /// Builds the game-over canvas: the screen component, its three services on a separate object,
    /// and a panel that starts inactive and holds each image and label the screen fills in. The
    /// reward image carries a PremiumTitle child with a text, the path the victory test reads the
    /// ball name from.
    /// </summary>
    static void GameOver()
    {
        Canvas canvas = Scenes.Canvas("GameOverCanvas");
        var services = new GameObject("GameOverServices");
        var screen = canvas.gameObject.AddComponent<GameOverScreen>();
        screen.gps = services.AddComponent<GooglePlayServiceController>();
        screen.heyZ = services.AddComponent<HeyZapController>();
        screen.facebook = services.AddComponent<FacebookController>();
        screen.painel = Scenes.Child("Painel", canvas.transform);
        screen.painel.SetActive(false);
        screen.feedbackImg = Scenes.Add<Image>("FeedbackImage", screen.painel.transform);
        screen.feedbackImg.rectTransform.sizeDelta = new Vector2(600, 100);
        screen.feedback = Scenes.Add<Text>("Feedback", screen.painel.transform);
        screen.reward = Scenes.Add<Image>("Reward", screen.painel.transform).gameObject;
        Scenes.Add<Text>("Title", Scenes.Child("PremiumTitle", screen.reward.transform).transform);
        screen.advice = Scenes.Add<Text>("Advice", screen.painel.transform);
        screen.throwsCountGO = Figure("Throws", screen.painel.transform, out screen.throwsCount);
        screen.hitThrowsCountGO = Figure("HitThrows", screen.painel.transform, out screen.hitThrowsCount);
        screen.pointsCountGO = Figure("Points", screen.painel.transform, out screen.pointsCount);
        screen.maxCombosCountGO = Figure("MaxCombos", screen.painel.transform, out screen.maxCombosCount);
        screen.statisticsTxt = Scenes.Add<Text>("Statistics", screen.painel.transform);
        screen.backgroundGroup = Scenes.Child("BackgroundGroup", screen.painel.transform);
        screen.backgroundPrize = Scenes.Child("BackgroundPrize", screen.painel.transform);
        screen.coinsImage = Scenes.Add<Image>("CoinsImage", screen.painel.transform);
        screen.coinsEarned = Scenes.Add<Text>("CoinsEarned", screen.painel.transform);
        screen.imageVictory = Scenes.Add<Image>("Victory", screen.painel.transform);
        screen.imageDefeat = Scenes.Add<Image>("Defeat", screen.painel.transform);
    }

    /// <summary>
    /// Parents without keeping world position and only then sets the local position, so the
    /// position is relative to the parent, or in world space when no parent is given.
    /// </summary>
    static GameObject Node(string name, Vector3 position, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// A switched-off particle holder at the origin of the given parent.
    /// </summary>
    static GameObject Fx(string name, Transform parent)
    {
        GameObject fx = Node(name, Vector3.zero, parent);
        fx.AddComponent<ParticleSystem>();
        fx.SetActive(false);
        return fx;
    }

    /// <summary>
    /// Builds one side of the match: a controller on its own object and a model that ties it to the
    /// ball view at (x, 1, -8), a character at (x, 0, -8) with hands one unit up, a camera base and
    /// animation holder, the x2 and x3 effects, a spawn area and three trail materials. The shared
    /// basket serves as both target and look-at point.
    /// </summary>
    static BallController Ball(string name, bool ia, float x, GameObject basket, Camera camera)
    {
        var controller = new GameObject(name + "Controller").AddComponent<BallController>();
        GameObject view = Node(name, new Vector3(x, 1, -8));
        // Frozen in position and rotation from the start.
        view.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        view.AddComponent<SphereCollider>();
        view.AddComponent<MeshRenderer>();
        view.AddComponent<TrailRenderer>();
        Fx("fx_ball_fire", view.transform);
        GameObject character = Node(name + "Character", new Vector3(x, 0, -8));
        character.AddComponent<Animator>();
        // The character's signal controller gets a reference back to this side's ball controller.
        character.AddComponent<ThrowAnimationSignalController>().ballController = controller;
        GameObject cameraAnimation = Node(name + "CameraAnimation", Vector3.zero);
        Node("Animated", Vector3.zero, cameraAnimation.transform).AddComponent<Animation>();
        var fxs = new ObjectDictionary();
        fxs["x2"] = Fx("x2", view.transform);
        fxs["x3"] = Fx("x3", view.transform);
        GameObject spawn = Node(name + "Spawn", new Vector3(x, 0, -8));
        spawn.transform.localScale = new Vector3(6, 1, 8);
        controller.model = new BallModel
        {
            isIABall = ia,
            basketBallView = view,
            spawnArea = spawn,
            basket = basket,
            basketLookAt = basket,
            camera = camera,
            character = character,
            charBall = Node("Hands", new Vector3(0, 1, 0), character.transform),
            charCameraBase = Node(name + "CameraBase", Vector3.zero),
            charCameraAnimation = cameraAnimation,
            FXs = fxs,
            trailMaterials = new[] { new Material { name = "trail1" }, new Material { name = "trail2" }, new Material { name = "trail3" } }
        };
        return controller;
    }

    /// <summary>
    /// Each button carries an image, a RemainingPU text and a Time image with a watch view; the
    /// click handler captures the button itself and passes it to OnClickPowerUp, so one controller
    /// method serves all three buttons and can tell them apart.
    /// </summary>
    static Button PowerButton(int i, Transform parent, PowerUpsController powerUps)
    {
        Button button = Scenes.Add<Button>("PowerButton" + i, parent);
        button.gameObject.AddComponent<Image>();
        Scenes.Add<Text>("RemainingPU", button.transform);
        Scenes.Add<Image>("Time", button.transform).gameObject.AddComponent<TimeWatchAnimationView>();
        button.onClick.AddListener(() => powerUps.OnClickPowerUp(button));
        return button;
    }

    /// <summary>
    /// Returns the status object; its Combo child with the ComboPointer text starts inactive.
    /// </summary>
    static GameObject Combo(string name, Transform parent)
    {
        GameObject status = Scenes.Child(name, parent);
        GameObject combo = Scenes.Child("Combo", status.transform);
        Scenes.Add<Text>("ComboPointer", combo.transform);
        combo.SetActive(false);
        return status;
    }

    /// <summary>
    /// Builds CoreLoopGame: cameras, basket, both sides, HUD, input, court, basket trigger, the
    /// pre-match settings panel, the in-game tutorial, pause, and finally the game controller,
    /// whose model references nearly all of them and so comes last.
    /// </summary>
    public static void Build()
    {
        Canvas canvas = Scenes.Canvas();
        var mainCamera = Node("MainCamera", new Vector3(0, 2, -12)).AddComponent<Camera>();
        // Tagged MainCamera, the tag Unity's Camera.main looks for, so that lookup finds this
        // camera and not the initial one.
        mainCamera.tag = "MainCamera";
        Node("PlayerFollow", new Vector3(0, -1, 2), mainCamera.transform);
        var initialCamera = Node("InitialCamera", new Vector3(0, 5, -20)).AddComponent<Camera>();
        initialCamera.gameObject.AddComponent<Animator>();
        // Basket and its trigger both stand at (0, 3, 0); the player side stands at x 0, the
        // opponent at x 4.
        GameObject basket = Node("Basket", new Vector3(0, 3, 0));
        BallController player = Ball("PlayerBall", false, 0, basket, mainCamera);
        BallController opponent = Ball("OpponentBall", true, 4, basket, mainCamera);

        var hud = Scenes.Add<GameHUDController>("GameHUD", canvas.transform);
        var powerUps = new GameObject("PowerUps").AddComponent<PowerUpsController>();
        // The HUD model holds the three power buttons, the texts and images of both sides, a
        // get-ready count of 3 and an extended time of 10.
        hud.model = new GameHUDModel
        {
            powerUpsButtons = new[] { PowerButton(1, hud.transform, powerUps), PowerButton(2, hud.transform, powerUps), PowerButton(3, hud.transform, powerUps) },
            staminaBar = Scenes.Add<Image>("Stamina", hud.transform),
            playerPointsTxt = Scenes.Add<Text>("PlayerPoints", hud.transform),
            opponentPointsTxt = Scenes.Add<Text>("OpponentPoints", hud.transform),
            playerImage = Scenes.Add<Image>("PlayerImage", hud.transform),
            opponentImage = Scenes.Add<Image>("OpponentImage", hud.transform),
            playerStatus = Combo("PlayerStatus", hud.transform),
            opponentStatus = Combo("OpponentStatus", hud.transform),
            timerHolder = Scenes.Child("TimerHolder", hud.transform),
            timerTxt = Scenes.Add<Text>("Timer", hud.transform),
            countTxt = Scenes.Add<Text>("Count", hud.transform),
            extraTimeTxt = Scenes.Add<Text>("ExtraTime", hud.transform),
            pause = Scenes.Add<Button>("Pause", hud.transform),
            initialGetReadyCounter = 3,
            extendedTime = 10,
            combox2 = Scenes.Add<Animation>("Combox2", hud.transform).gameObject,
            combox3 = Scenes.Add<Animation>("Combox3", hud.transform).gameObject
        };
        // The count text starts hidden.
        hud.model.countTxt.gameObject.SetActive(false);

        var input = new GameObject("GameInput").AddComponent<GameInputController>();
        input.GestureSetting = new TouchGesture.GestureSettings();
        // Swipe up, press and release all go to the player's controller object, each named as type
        // and method, while the other gestures get "-". Both the touch input and the opponent
        // input start inactive until something switches them on.
        input.onSwipeUpTarget = input.onMouseDownTarget = input.onMouseUpTarget = player.gameObject;
        input.onSwipeUpMethod = "BallController.ThrowBall";
        input.onMouseDownMethod = "BallController.HoldBall";
        input.onMouseUpMethod = "BallController.ReleaseBall";
        input.onSwipeDownMethod = input.onSwipeLeftMethod = input.onSwipeRightMethod = input.onClickMethod = "-";
        input.gameObject.SetActive(false);
        var ia = new GameObject("IAInput").AddComponent<IAInputController>();
        ia.model = new IAInputModel { ball = opponent };
        ia.gameObject.SetActive(false);
        powerUps.model = new PowerUpsModel { input = input, selfBallController = player, opponentBallController = opponent, selfBasket = basket };

        var court = new GameObject("Court").AddComponent<CourtColliderController>();
        // The trigger also gets the HUD, a money particle system and two points particle systems.
        court.model = new CourtColliderModel { playerBall = player, opponentBall = opponent };
        var trigger = Node("BasketTrigger", new Vector3(0, 3, 0)).AddComponent<BasketCollisionController>();
        trigger.model = new BasketCollisionModel
        {
            playerBall = player,
            opponentBall = opponent,
            hudController = hud,
            moneyEarned = Node("Money", Vector3.zero).AddComponent<ParticleSystem>(),
            pointsFX = new[] { Node("Points1", Vector3.zero).AddComponent<ParticleSystem>(), Node("Points2", Vector3.zero).AddComponent<ParticleSystem>() }
        };

        // The pre-match panel: three selected slots and an empty sprite, the mission image and
        // text box, and a TextTyperView on the mission text; the selection list's Content sits
        // under Viewport under Selection and becomes powerupsSelectionContent.
        GameObject settings = Scenes.Child("InitialSettings", canvas.transform);
        var initialHUD = Scenes.Add<InitialSettingsHUDView>("InitialHUD", settings.transform);
        initialHUD.powerUpsSelected = new[] { Scenes.Add<Image>("Slot1", initialHUD.transform), Scenes.Add<Image>("Slot2", initialHUD.transform), Scenes.Add<Image>("Slot3", initialHUD.transform) };
        initialHUD.powerUpEmpty = new Sprite { name = "empty" };
        initialHUD.missionImage = Scenes.Add<Image>("MissionImage", initialHUD.transform);
        initialHUD.missionTextBox = Scenes.Child("MissionTextBox", initialHUD.transform);
        initialHUD.powerUps = Scenes.Child("PowerUps", initialHUD.transform);
        Text missionText = Scenes.Add<Text>("MissionText", initialHUD.missionTextBox.transform);
        initialHUD.missionText = missionText.gameObject.AddComponent<TextTyperView>();
        Transform selection = Scenes.Child("Content", Scenes.Child("Viewport", Scenes.Child("Selection", settings.transform).transform).transform).transform;

        var tutorialInGame = Scenes.Add<TutorialInGameView>("TutorialInGame", canvas.transform);
        tutorialInGame.controller = player;
        tutorialInGame.image = Scenes.Add<Image>("Bar", tutorialInGame.transform);
        tutorialInGame.mask = Scenes.Add<Image>("Mask", tutorialInGame.transform);
        tutorialInGame.mask.rectTransform.sizeDelta = new Vector2(40, 300);
        tutorialInGame.hand = Scenes.Add<Image>("Hand", tutorialInGame.transform);

        var pause = new GameObject("PauseController").AddComponent<PauseController>();
        // Pause uses the same button object as the HUD model.
        pause.pauseButton = hud.model.pause;

        var game = new GameObject("AppGameMechanicController").AddComponent<AppGameMechanicController>();
        game.editorThrowButton = Scenes.Add<Button>("EditorThrow", canvas.transform);
        game.initialHUD = initialHUD;
        // The fade, four sky materials and a camera position matching the main camera's start at
        // (0, 2, -12) sit in the model with everything built above. The selection module is passed
        // through Engine.Asset with SelectionModule as its builder, not as an existing object.
        game.model = new AppGameMechanicModel
        {
            fadeImage = Scenes.Fade(canvas.transform),
            skyMaterials = new[] { new Material { name = "sky1" }, new Material { name = "sky2" }, new Material { name = "sky3" }, new Material { name = "sky4" } },
            gameHUD = hud,
            gameHUDView = hud.gameObject,
            initialSettingsView = settings,
            missionTitle = Scenes.Add<Text>("MissionTitle", settings.transform),
            missionText = missionText,
            missionPic = Scenes.Add<Image>("MissionPic", settings.transform),
            powerupsSelectionContent = selection,
            powerupSelectionPrefab = Engine.Asset(SelectionModule),
            powerupSelectionSpace = 10,
            gameInput = input,
            IAInput = ia,
            court = court,
            playerBall = player,
            opponentBall = opponent,
            cameraPosition = Node("CameraPosition", new Vector3(0, 2, -12)).transform,
            mainCamera = mainCamera,
            initialCamera = initialCamera,
            tutorialInGame = tutorialInGame.gameObject
        };
    }

    /// <summary>
    /// A 120 by 120 module with an icon, title and quantity texts, and a toggle on its root object.
    /// </summary>
    static GameObject SelectionModule()
    {
        var module = Scenes.Add<PowerUpSelectionModuleView>("SelectionModule");
        ((RectTransform)module.transform).sizeDelta = new Vector2(120, 120);
        module.powerup = Scenes.Add<Image>("Icon", module.transform);
        module.title = Scenes.Add<Text>("Title", module.transform);
        module.quantity = Scenes.Add<Text>("Quantity", module.transform);
        module.toggle = module.gameObject.AddComponent<Toggle>();
        return module.gameObject;
    }

    /// <summary>
    /// The pause screen on its own canvas, with music and audio sliders and the mission title and
    /// description.
    /// </summary>
    static void Pause()
    {
        Canvas canvas = Scenes.Canvas();
        var pause = canvas.gameObject.AddComponent<PauseScreen>();
        pause.musicSlider = Scenes.Add<Slider>("Music", canvas.transform);
        pause.audioSlider = Scenes.Add<Slider>("Audio", canvas.transform);
        pause.missionTitle = Scenes.Add<Text>("MissionTitle", canvas.transform);
        pause.missionDescription = Scenes.Add<Text>("MissionDescription", canvas.transform);
    }
}
