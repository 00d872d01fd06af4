/*
 * Exercises the menu screens, the tutorial and the music controller. Each test boots the game,
 * loads scenes and calls their public handlers. It then steps the engine by frames or seconds and
 * checks UI values, PlayerPrefs, opened URLs and log lines. Dialogs are mostly reached by stepping
 * two frames after the action that opens them, then pressing a named button through ClickDialog.
 * Several tests reload a scene afterwards, which shows that a handler's change was saved and not
 * only held in memory.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest
{
    [Fact]
    public void J27_Configuration()
    {
        // The pt-BR boot makes index 0 and the Portuguese label the starting values checked below.
        // Loading the configuration additively keeps the start menu loaded underneath it.
        Boot("pt-BR");
        Load("StartMenuScreen");
        Load("ConfigurationScreen", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        var config = Find<ConfigurationScreen>();
        Assert.Equal(1f, config.notificationSlider.value);
        // This 0 is only checked at the end, after a reload. There it must come back as 0 and
        // leave OneSignal unsubscribed.
        config.notificationSlider.value = 0;
        Assert.Equal(0, config.languageDropdown.value);
        Assert.Equal("Energia", Find<LocalizationText>().text);
        // Moving the dropdown to index 1 must switch the controller to English and relabel text
        // already on screen, with no frame step in between.
        config.languageDropdown.value = 1;
        Assert.Equal("en", LocalizationController.instance.language);
        Assert.Equal("Energy", Find<LocalizationText>().text);
        config.musicSlider.value = 0.3f;
        config.audioSlider.value = 0.6f;
        // The music volume is read from the music source itself, while the sound volume is kept in
        // a separate field.
        Assert.Equal(0.3f, Find<MusicController>().musicsSource.volume);
        Assert.Equal(0.6f, Find<MusicController>().audioVolume);
        // After a single toggle, the button label is expected to read Disconnect.
        config.ToggleFacebookConnection();
        Assert.Equal("Disconnect", config.fbTextBtn.text);
        config.PrivacyPolicy("https://studio.example/privacy");
        Assert.Contains("https://studio.example/privacy", Application.openedURLs);
        // The configuration scene unloads only after a frame step. By then the 0.6 audio value
        // must already be stored under the audio key.
        config.BackToMenu();
        Engine.Step();
        Assert.False(Loaded("ConfigurationScreen"));
        Assert.Equal(0.6f, PlayerPrefs.GetFloat(GameSettings.META_AUDIOCONFIG));
        // Reloading reads the notification level from persistence, so the 0 set earlier proves it
        // was written. The push subscription follows that level.
        Load("ConfigurationScreen", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        Assert.Equal(0f, Find<ConfigurationScreen>().notificationSlider.value);
        Assert.False(OneSignal.subscribed);
    }

    [Fact]
    public void RestartAfterYesResetsProgress()
    {
        Boot();
        // Eight entries seed the challenge grid. Index [0,0,1] holds 1 here and must read 0 after
        // the restart.
        SaveProgress(new[] { 1, 1, 2, 0, 0, 0, 0, 0 });
        Load("ConfigurationScreen", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        Find<ConfigurationScreen>().RestartGame();
        // The restart dialog needs two frames to appear before its button can be pressed.
        Engine.Step(2);
        ClickDialog("BotaoSim");
        Assert.Equal("StartMenuScreen", ActiveScene);
        // The grid is sized 1×2×4, which is eight cells matching the saved list. C# arrays are
        // row-major, so [0,0,1] maps to the second saved entry (1×0×8... i.e. 0·8 + 0·4 + 1 = 1).
        GameSettings.LoadAndSetLevels(1, 2, 4, "", new string[0]);
        PersistenceController.instance.LoadGameSettings();
        Assert.Equal(0, GameSettings.activateChallenges[0, 0, 1]);
    }

    [Fact]
    public void J28_CreditsScrollToTheirEnd()
    {
        Boot();
        Load("CreditsScreen");
        var credits = Find<CreditsScreen>();
        // At 0.9 s the content has not moved, and one second later it has. Scrolling therefore
        // starts after a delay that falls between those two times.
        Engine.StepSeconds(0.9f);
        Assert.Equal(0f, credits.content.transform.position.y);
        Engine.StepSeconds(1);
        Assert.True(credits.content.transform.position.y > 0);
        // After about 11.9 s the scroll must have stopped between 1000 and 1050. Five more frames
        // must leave it exactly there, which shows it halts at the end instead of running on.
        Engine.StepSeconds(10);
        float end = credits.content.transform.position.y;
        Assert.InRange(end, 1000, 1050);
        Engine.Step(5);
        Assert.Equal(end, credits.content.transform.position.y);
        // Leaving the credits leads to the 000Intro scene, not to the start menu.
        credits.BackToMainMenu();
        Engine.Step();
        Assert.Equal("000Intro", ActiveScene);
    }

    [Fact]
    public void J29_PlayerStatus()
    {
        Boot();
        GameSettings.playerName = "Ana";
        GameSettings.highscore = 40;
        GameSettings.currency = 15;
        GameSettings.stamina = 60;
        Load("StartMenuScreen");
        // Loading the start menu makes PlayerStatusScreen.instance available, with its texts
        // filled from GameSettings.
        var status = PlayerStatusScreen.instance;
        Assert.Equal(new[] { "Ana", "40", "15" }, new[] { status.playerName.text, status.highscore.text, status.currency.text });
        // The bar's width in pixels equals the stamina value: 60 gives 60, and after the update 90
        // gives 90.
        Assert.Equal(60f, status.staminaBar.rectTransform.sizeDelta.x);
        int plays = status.staminaParticle.plays;
        GameSettings.stamina = 90;
        PlayerStatusScreen.UpdatePlayerInfo();
        Assert.Equal(90f, status.staminaBar.rectTransform.sizeDelta.x);
        // The particle play count is captured before the update. Raising stamina to 90 and
        // updating must play the particle exactly once more.
        Assert.Equal(plays + 1, status.staminaParticle.plays);
        status.OnClickPlayerBar();
        Engine.Step(2);
        Assert.Equal("ENERGY", DialogTitle());
        ClickDialog("BotaoOk");
        status.OnClickPlayerCoins();
        Engine.Step(2);
        Assert.Equal("Coins buy balls and power-ups. Earn coins by playing or in the store.", DialogText());
        // The status click loads RankingScreen after one frame, without showing a dialog.
        status.OnClickPlayerStatus();
        Engine.Step();
        Assert.True(Loaded("RankingScreen"));
    }

    [Fact]
    public void J30_RatingRateLaterAndNever()
    {
        Boot();
        // CallRating only needs a TutorialModalPositionView as its caller, so a bare object
        // carrying one is enough.
        var caller = new GameObject("Caller").AddComponent<TutorialModalPositionView>();
        RatingScreen.CallRating(caller);
        Engine.Step(2);
        // Botao2 leaves the rating flag at 0, so the prompt can come back. Botao1 sets the flag to
        // 1 and opens the store page. Once the flag is 1, CallRating no longer loads RateScreen.
        ClickDialog("Botao2", "RateScreen");
        Assert.Equal(0, PlayerPrefs.GetInt(GameSettings.META_RATING));
        RatingScreen.CallRating(caller);
        Engine.Step(2);
        ClickDialog("Botao1", "RateScreen");
        Assert.Equal(1, PlayerPrefs.GetInt(GameSettings.META_RATING));
        Assert.Contains("market://details?id=com.example.samplegame", Application.openedURLs);
        RatingScreen.CallRating(caller);
        Engine.Step(2);
        Assert.False(Loaded("RateScreen"));
        // With the flag reset, Botao3 also sets it to 1 but opens nothing. Assert.Single confirms
        // this, because only the earlier store address is in the list.
        PlayerPrefs.SetInt(GameSettings.META_RATING, 0);
        RatingScreen.CallRating(caller);
        Engine.Step(2);
        ClickDialog("Botao3", "RateScreen");
        Assert.Equal(1, PlayerPrefs.GetInt(GameSettings.META_RATING));
        Assert.Single(Application.openedURLs);
    }

    [Fact]
    public void J31_TutorialStepsShowOnceAndChain()
    {
        Boot();
        var tutorial = TutorialController.instance;
        // The sprite given to entry 5 must appear in view 2's example image, so entry 5 is
        // rendered by the third view.
        tutorial.model[5].messageImage = new Sprite { name = "example" };
        tutorial.ShowTutorial(5, true);
        Assert.True(tutorial.gameObject.activeSelf);
        Assert.True(tutorial.views[2].exampleImage.sprite == tutorial.model[5].messageImage && tutorial.views[2].exampleImage.gameObject.activeSelf);
        Assert.True(tutorial.views[2].gameObject.activeSelf && !tutorial.views[1].gameObject.activeSelf);
        Assert.Equal("You unlocked the next challenge!", tutorial.views[2].textField.text);
        // Time stays at scale 0 while any step is open, including the chained one. Only the last
        // continue restores 1.
        Assert.Equal(0f, Time.timeScale);
        tutorial.OnClickContinue();
        // Switching views takes a short transition, so 0.2 s is stepped before checking which view
        // is active.
        Engine.StepSeconds(0.2f);
        Assert.True(tutorial.views[0].gameObject.activeSelf && !tutorial.views[2].gameObject.activeSelf);
        Assert.False(tutorial.views[0].exampleImage.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        tutorial.OnClickContinue();
        Engine.StepSeconds(0.2f);
        Assert.False(tutorial.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // Step 5 has already been shown, so this call leaves the tutorial hidden.
        tutorial.ShowTutorial(5);
        Assert.False(tutorial.gameObject.activeSelf);
    }

    [Fact]
    public void TheBackgroundCountsClicksOnlyWhereItIsOpaque()
    {
        Boot();
        var tutorial = TutorialController.instance;
        var texture = new Texture2D(108, 192);
        // Only the left 54 of the 108 columns are cleared. The filter must reject screen point
        // (100,100) and accept (1000,100).
        for (int x = 0; x < 54; x++)
            for (int y = 0; y < 192; y++) texture.SetPixel(x, y, Color.clear);
        tutorial.model[9].background = Sprite.Create(texture, new Rect(0, 0, 108, 192), Vector2.zero);
        tutorial.ShowTutorial(9);
        var filter = tutorial.background.GetComponent<TutorialBackgroundClickController>();
        Assert.True(filter.backgroundAsButton);
        Assert.False(filter.IsRaycastLocationValid(new Vector2(100, 100), null));
        Assert.True(filter.IsRaycastLocationValid(new Vector2(1000, 100), null));
        // A background click turns backgroundAsButton off, after which even the cleared point is
        // accepted. The tutorial then closes after the 0.2 s transition.
        tutorial.background.gameObject.AddComponent<TutorialBackgroundButtonSignalView>().OnPointerClick(null);
        Assert.False(filter.backgroundAsButton);
        Assert.True(filter.IsRaycastLocationValid(new Vector2(100, 100), null));
        Engine.StepSeconds(0.2f);
        Assert.False(tutorial.gameObject.activeSelf);
    }

    [Fact]
    public void TheInGameBarFollowsAnUpwardDrag()
    {
        Boot();
        var ball = new GameObject("Ball");
        ball.SetActive(false);
        var bar = Scenes.Add<TutorialInGameView>("Bar");
        bar.controller = ball.AddComponent<BallController>();
        bar.image = Scenes.Add<Image>("Image", bar.transform);
        bar.mask = Scenes.Add<Image>("Mask", bar.transform);
        // The mask's height of 300 is the ceiling the drag fills. A 40-pixel rise already gives
        // 100, a 500-pixel rise is clamped to 300, and release empties it to 0.
        bar.mask.rectTransform.sizeDelta = new Vector2(40, 300);
        bar.hand = Scenes.Add<Image>("Hand", bar.transform);
        // One frame runs the bar's setup before the press. Each input change is followed by a
        // frame so the update sees it.
        Engine.Step();
        Input.Press(new Vector2(500, 100));
        Engine.Step();
        Input.Move(new Vector2(500, 140));
        Engine.Step();
        Assert.Equal(100f, bar.mask.rectTransform.sizeDelta.y);
        Input.Move(new Vector2(500, 600));
        Engine.Step();
        Assert.Equal(300f, bar.mask.rectTransform.sizeDelta.y);
        Input.Release(new Vector2(500, 600));
        Engine.Step();
        Assert.Equal(0f, bar.mask.rectTransform.sizeDelta.y);
    }

    [Fact]
    public void J33_MusicAndSounds()
    {
        Boot();
        var music = Find<MusicController>();
        // Sound volume 0.4 applies to new sound sources, and music volume 0.7 goes to
        // musicsSource.
        music.OnChangeAudioVolume(0.4f);
        music.OnChangeMusicVolume(0.7f);
        music.PlaySound("Ok");
        music.PlaySound("breathing", true);
        // Each played sound gets its own AudioSource beside musicsSource. An unknown name only
        // logs a not-found line.
        Assert.Equal(0.4f, music.GetComponents<AudioSource>().First(a => a != music.musicsSource && a.clip.name == "Ok").volume);
        music.PlaySound("Nope");
        Assert.Contains("Sound Not Found: Nope", Debug.logs);
        // After 2 s the one-shot Ok source is gone and the looping breathing source remains.
        // StopSound removes that source within a frame, leaving only the music source.
        Engine.StepSeconds(2);
        Assert.Equal(new[] { "breathing" }, music.GetComponents<AudioSource>().Where(a => a != music.musicsSource).Select(a => a.clip.name).ToArray());
        music.StopSound("breathing");
        Engine.Step();
        Assert.Single(music.GetComponents<AudioSource>());
        music.PlayMusic("Level1");
        Engine.StepSeconds(1);
        // Requesting the track that is already playing must not stop or restart it.
        music.PlayMusic("Level1");
        Assert.True(music.musicsSource.isPlaying);
        Assert.Equal("Level1", music.musicsSource.clip.name);
        // Settings are saved before Reset so the rebuilt Music scene can restore 0.4 and 0.7 from
        // persistence.
        PersistenceController.instance.SaveGameSettings();
        Engine.Reset();
        // Another script of the scene reads the instance before the controller's Awake.
        Engine.scenes["Music"] = () => Assert.Same(Scenes.BuildMusic(), MusicController.instance);
        Load("Music");
        Assert.Equal(0.4f, MusicController.instance.audioVolume);
        Assert.Equal(0.7f, MusicController.instance.musicsSource.volume);
        MusicController.instance.PlaySound("Ok");
    }
}
