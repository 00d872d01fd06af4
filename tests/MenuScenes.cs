// The engine's part for the menu scenes that the tests load: the map, the comic and the tutorial overlay.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Builds the object graphs for the RoadMapScreen and HQStory scenes, plus a tutorial canvas that
/// is returned to the caller instead of being registered.
/// </summary>
public static class MenuScenes
{
    /// <summary>
    /// Shared statics, so J7 can compare the connect icon's sprite with them by reference.
    /// </summary>
    public static readonly Sprite FirstConnect = new Sprite { name = "first_connect" }, Connected = new Sprite { name = "connected" }, Disconnected = new Sprite { name = "disconnected" };

    public static void Register()
    {
        Engine.scenes["RoadMapScreen"] = RoadMap;
        Engine.scenes["HQStory"] = Story;
    }

    /// <summary>
    /// One level's page, 1080 by 1920. Tests look up its children by name: Icon, LevelInfo,
    /// LevelName, ChallengePosition, and four markers named Challenge1 to Challenge4 (1-based).
    /// Each marker gets a Button and its checker, padlock and selected images.
    /// </summary>
    static Image LevelModule()
    {
        Image module = Scenes.Add<Image>("LevelModule");
        module.rectTransform.sizeDelta = new Vector2(1080, 1920);
        Scenes.Add<Image>("Icon", module.transform);
        Scenes.Add<Button>("LevelInfo", module.transform);
        Scenes.Add<Text>("LevelName", module.transform);
        Scenes.Add<Text>("ChallengePosition", module.transform);
        for (int i = 1; i <= 4; i++)
        {
            var marker = Scenes.Add<MapMarkerView>("Challenge" + i, module.transform);
            marker.gameObject.AddComponent<Button>();
            marker.checker = Scenes.Add<Image>("Checker", marker.transform);
            marker.padlock = Scenes.Add<Image>("Padlock", marker.transform);
            marker.selected = Scenes.Add<Image>("Selected", marker.transform);
        }
        return module;
    }

    public static void RoadMap()
    {
        Canvas canvas = Scenes.Canvas();
        var map = new GameObject("AppRoadMapController").AddComponent<AppRoadMapController>();
        // The connect button is built before the model because the model refers to it, and J7
        // reads its Icon child's sprite.
        Button facebookButton = Scenes.Add<Button>("FacebookConnect", canvas.transform);
        Scenes.Add<Image>("Icon", facebookButton.transform);
        Scenes.Add<Text>("Label", facebookButton.transform);
        map.model = new AppRoadMapModel
        {
            content = Scenes.Child("Content", canvas.transform),
            background = Scenes.Add<Image>("Background", canvas.transform),
            mapModulePrefab1 = Engine.Asset(LevelModule),
            fadeFX = Scenes.Fade(canvas.transform),
            playButton = Scenes.Add<Button>("Play", canvas.transform),
            facebookConnectButton = facebookButton,
            facebook = new GameObject("FBController").AddComponent<FacebookController>(),
            facebook_first_connect = FirstConnect,
            facebook_connected = Connected,
            facebook_disconnected = Disconnected,
            scroll = Scenes.Add<ScrollSnap>("Scroll", canvas.transform),
            levelText = Scenes.Add<Text>("LevelText", canvas.transform)
        };
        Scenes.BuildPlayerStatus(canvas.transform);
    }

    public static void Story()
    {
        Canvas canvas = Scenes.Canvas();
        var story = canvas.gameObject.AddComponent<AppHQStoryController>();
        // Comic pages are placed in container; J9 reads the first page's name from
        // container.GetChild(0).
        story.container = Scenes.Child("Container", canvas.transform).transform;
        story.fadeFx = Scenes.Fade(canvas.transform);
    }

    public static TutorialController Tutorials()
    {
        Canvas canvas = Scenes.Canvas("TutorialCanvas");
        // Three windows indexed 0 to 2; the map tutorial test reads the text of views[2].
        var views = new TutorialModalPositionView[3];
        for (int i = 0; i < 3; i++)
        {
            views[i] = Scenes.Add<TutorialModalPositionView>("Window" + i, canvas.transform);
            views[i].textField = Scenes.Add<Text>("Text", views[i].transform);
            views[i].continueButton = Scenes.Add<Button>("Continue", views[i].transform);
            views[i].exampleImage = Scenes.Add<Image>("Example", views[i].transform);
        }
        Image background = Scenes.Add<Image>("Background", canvas.transform);
        background.sprite = new Sprite { name = "default_background" };
        background.gameObject.AddComponent<TutorialBackgroundClickController>();
        var model = new TutorialModel[30];
        // Thirty models with messageID "tutorial_" plus their index; only entries 5, 6 and 9 get a
        // set window position, and entry 9 also hides the continue button.
        for (int i = 0; i < model.Length; i++) model[i] = new TutorialModel { messageID = "tutorial_" + i };
        model[5].windowPosition = TutorialModel.WindowPosition.Up;
        model[5].makeSequenceOnClick = true;
        model[6].windowPosition = TutorialModel.WindowPosition.Down;
        model[9].windowPosition = TutorialModel.WindowPosition.None;
        model[9].showContinueButton = false;
        var tutorial = canvas.gameObject.AddComponent<TutorialController>();
        tutorial.views = views;
        tutorial.model = model;
        tutorial.background = background;
        return tutorial;
    }
}
