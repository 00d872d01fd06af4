/*
 * Groups the start menu's two panels, fade effect and service controllers.
 */
using UnityEngine;

[System.Serializable]
public class AppStartMenuModel
{
    public GameObject startPannel;
    public GameObject gameModePannel;
    public FadeImage fadeFx;
    public PushNotificationController notifController;
    public FacebookController facebook;
    public GooglePlayServiceController gps;
}
