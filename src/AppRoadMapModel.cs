/*
 * Gathers the road map screen's references: the scrolling content and module prefabs, the fade
 * effect, play and social-login buttons, the three social button sprites and the level label.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;

[System.Serializable]
public class AppRoadMapModel
{
    public GameObject content;
    public Image background;
    public Image mapModulePrefab1;
    public Image mapModulePrefab2;
    public FadeImage fadeFX;
    public Button playButton;
    public Button facebookConnectButton;

    public FacebookController facebook;

    public Sprite facebook_first_connect;
    public Sprite facebook_connected;
    public Sprite facebook_disconnected;

    public ScrollSnap scroll;

    public Text levelText;

}
