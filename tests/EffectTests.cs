/*
 * Exercises visual effect and view components on the test engine: each test boots the shared
 * services, builds the objects it needs, advances simulated frames or seconds, then asserts on
 * what the components changed. Timed effects are checked just before and just after their expected
 * end, so a changed duration fails on one side.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectTests : GameTest
{
    [Fact]
    public void J40_FadeImageFadesAndCallsBack()
    {
        Boot();
        // Find<Canvas> needs the canvas that Boot leaves, so Boot must run first.
        FadeImage fade = Scenes.Fade(Find<Canvas>().transform);
        bool done = false;
        fade.FadeIn(() => done = true);
        // FadeIn is expected to reach full opacity at once and to size the image to 1230 by 2070.
        Assert.Equal(1f, fade.GetComponent<Image>().alpha);
        Assert.Equal(new Vector2(1230, 2070), fade.GetComponent<RectTransform>().sizeDelta);
        // Not finished after 1.2 seconds but finished after 1.3, so the fade must end between the
        // two.
        Engine.StepSeconds(1.2f);
        Assert.False(done);
        Engine.StepSeconds(0.1f);
        Assert.True(done);
        // FadeOut is expected to clear opacity at once and to switch the object off within 1.3
        // seconds.
        fade.FadeOut();
        Assert.Equal(0f, fade.GetComponent<Image>().alpha);
        Engine.StepSeconds(1.3f);
        Assert.False(fade.gameObject.activeSelf);
    }

    [Fact]
    public void TextTyperTypesOneLetterPerPause()
    {
        Boot();
        Text text = Scenes.Add<Text>("Typer");
        text.text = "Go!";
        var typer = text.gameObject.AddComponent<TextTyperView>();
        typer.Prepare();
        Assert.Equal("", text.text);
        // One letter shows at once and one more every 0.25 seconds: G, then Go at 0.25, then Go!
        // at 0.5.
        typer.AnimateText();
        Assert.Equal("G", text.text);
        Engine.StepSeconds(0.25f);
        Assert.Equal("Go", text.text);
        Engine.StepSeconds(0.25f);
        Assert.Equal("Go!", text.text);
    }

    [Fact]
    public void ViewsUpdateWhatTheyDrive()
    {
        Boot();
        var camera = new GameObject("Camera").AddComponent<Camera>();
        camera.tag = "MainCamera";
        // A 90 degree turn makes the camera's forward (1, 0, 0), so the billboard check cannot
        // pass with both objects left at the default.
        camera.transform.rotation = Quaternion.Euler(0, 90, 0);
        var raw = Scenes.Add<RawImage>("Parallax");
        raw.gameObject.AddComponent<BackgroundParallax>().speed = 0.5f;
        var billboard = new GameObject("Billboard").AddComponent<Billboard>();
        Button button = Scenes.Add<Button>("Button");
        Text label = Scenes.Add<Text>("Label", button.transform);
        button.gameObject.AddComponent<ChildButtonView>();
        var lightning = new GameObject("Lightning").AddComponent<LightningTextureEffect>();
        lightning.material = new Material();
        var shake = new GameObject("Hand").AddComponent<HandCameraShake>();
        var fps = new GameObject("Fps").AddComponent<FPSDisplay>();
        var table = new GameObject("Ring").AddComponent<TableCollisionController>();
        table.isRing = true;
        // Two frames let every component start before the button is disabled; the next second of
        // updates must then carry the disabled colour to the child label.
        Engine.Step(2);
        button.interactable = false;
        Engine.StepSeconds(1);
        // The expected offset is elapsed time times the speed of 0.5, compared to three decimals.
        Assert.Equal(raw.uvRect.x, Time.time * 0.5f, 3);
        Assert.Equal(camera.transform.forward, billboard.transform.forward);
        Assert.Equal(button.colors.disabledColor, label.color);
        Assert.NotEqual(Vector2.zero, lightning.material.mainTextureOffset);
        Assert.NotEqual(Vector3.zero, shake.transform.position);
        Assert.True(shake.transform.position.magnitude <= shake.intensity);
        Assert.Matches(@"ms \(\d+ fps\)", GUI.labels.Single());
        table.SendMessage("OnCollisionExit", new Collision(table.gameObject));
        Assert.Contains(Find<MusicController>().GetComponents<AudioSource>(), a => a.clip != null && a.clip.name == "HittingRing");
        new GameObject("Analytics").AddComponent<UnityAnalyticsController>().UASendCustomEvent();
        Assert.Equal("clickButtonTest", UnityEngine.Analytics.Analytics.events.Last().Key);
    }

    [Fact]
    public void ScrollParallaxModalIntroAndTouchTrail()
    {
        Boot();
        var parallax = new GameObject("Scroll").AddComponent<ScrollViewParallax>();
        parallax.background = Scenes.Add<Image>("Background");
        parallax.content = Scenes.Add<RectTransform>("Content");
        // Content at x -200 with a difference of 0.5 should put the background at -200 times 0.5,
        // which is -100.
        parallax.content.anchoredPosition = new Vector2(-200, 0);
        parallax.difference = 0.5f;
        parallax.OnValueChanged(Vector2.zero);
        Assert.Equal(new Vector2(-100, 0), parallax.background.rectTransform.anchoredPosition);

        GameObject pannel = Scenes.Child("Pannel", null);
        Image image = Scenes.Add<Image>("Image", pannel.transform);
        pannel.AddComponent<ModalAnimationIntroView>().pannel = pannel;
        // The intro is expected to hide the panel's images on its first frame and to show them
        // fully 0.2 seconds later.
        Engine.Step();
        Assert.Equal(0f, image.alpha);
        Engine.StepSeconds(0.2f);
        Assert.Equal(1f, image.alpha);

        var camera = new GameObject("Camera").AddComponent<Camera>();
        camera.tag = "MainCamera";
        var holder = new GameObject("App");
        holder.SetActive(false);
        var app = holder.AddComponent<AppGameMechanicController>();
        app.model = new AppGameMechanicModel { playerCanInteract = true };
        var trail = new GameObject("Trail").AddComponent<TouchTrailView>();
        trail.app = app;
        Engine.Step();
        // A press at (1080, 1920) should leave the trail at (0.5, 0.5, 1) one frame later.
        Input.Press(new Vector2(1080, 1920));
        Engine.Step();
        Assert.Equal(new Vector3(0.5f, 0.5f, 1), trail.transform.position);
    }

    [Fact]
    public void SceneAnimationLoadsItsSceneThenTheNext()
    {
        Boot();
        var cutscene = new GameObject("Cutscene").AddComponent<AppSceneAnimationController>();
        cutscene.fadeFx = Scenes.Fade(Find<Canvas>().transform);
        cutscene.fadeIn = cutscene.fadeOut = cutscene.showLoading = true;
        cutscene.sceneBundle = "scene-bundle";
        cutscene.bgScene = "IntroBackground";
        cutscene.nextScene = "StartMenuScreen";
        cutscene.musicName = "Endgame";
        Engine.Step(5);
        Assert.True(Loaded("IntroBackground"));
        Assert.False(Loaded("InGameLoadingScreen"));
        // The first finished camera animation leaves Boot active and, 1.5 seconds on, the Endgame
        // music playing; only the second call leads on to the next scene, within 200 frames.
        cutscene.OnFinishCameraAnim();
        Assert.Equal("Boot", ActiveScene);
        Engine.StepSeconds(1.5f);
        Assert.Equal("Endgame", Find<MusicController>().musicsSource.clip.name);
        cutscene.OnFinishCameraAnim();
        Assert.True(Engine.StepUntil(() => ActiveScene == "StartMenuScreen", 200));
    }
}
