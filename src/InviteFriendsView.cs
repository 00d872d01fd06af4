/*
 * Rewards a successful Facebook invite with 200 coins, then refreshes the status bar and saves the
 * settings; a failed or cancelled invite changes nothing.
 */
using UnityEngine;
using Stores;

public class InviteFriendsView : MonoBehaviour {
    public void OnClickInvite() {
        MusicController.instance.PlaySound("Ok");
        // The controller is looked up by object name on every click, so an object called
        // FBController must exist in the scene.
        FacebookController fb = GameObject.Find("FBController").GetComponent<FacebookController>();

        string appLink = "https://fb.me/YOUR_APP_LINK_ID";
        string imageLink = "https://lh3.googleusercontent.com/YOUR_INVITE_IMAGE_ID";

        fb.FBInvite(appLink, imageLink, OnResultCallback);
    }

    void OnResultCallback(bool result) {
        if (result) {
            GameSettings.currency += 200;
            PlayerStatusScreen.UpdatePlayerInfo();
            PersistenceController.instance.SaveGameSettings(false);
        }
    }
}
