/*
 * Holds the scene references and tuning values for a match: the UI views and mission texts,
 * power-up selection layout, input controllers, both balls, court and the cameras. transitionTime
 * is the only field with a default value; every other field is left to be assigned from outside.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AppGameMechanicModel
{
    public bool playerCanInteract;
    public FadeImage fadeImage;
    public Material[] skyMaterials;
    public GameHUDController gameHUD;
    public GameObject gameHUDView;
    public GameObject initialSettingsView;
    public Text missionTitle;
    public Text missionText;
    public Image missionPic;
    public Transform powerupsSelectionContent;
    public GameObject powerupSelectionPrefab;
    public int powerupSelectionSpace;
    public GameInputController gameInput;
    public IAInputController IAInput;
    public CourtColliderController court;
    public BallController playerBall;
    public BallController opponentBall;
    public Transform cameraPosition;
    public Camera mainCamera;
    public Camera initialCamera;
    public GameObject tutorialInGame;

    public float transitionTime = 2;
}
