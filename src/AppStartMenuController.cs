/*
 * Handles the start menu buttons: each handler plays a click sound and does one of three things.
 * It opens an overlay scene additively, switches between the start and game-mode panels, or fades
 * out and replaces the scene with the road map. Campaign and free mode differ only in the training
 * flag they set before the road map loads, and the road map screen sets that flag itself again
 * once its manifest is read.
 */
using UnityEngine;
using InControl;
using UnityEngine.SceneManagement;

public class AppStartMenuController : MonoBehaviour {
	public AppStartMenuModel model;

	void Start (){		
		// The start panel is shown and the game-mode panel hidden, so the menu always opens on the
		// start panel.
		model.startPannel.SetActive (true);
		model.gameModePannel.SetActive (false);

		model.fadeFx.gameObject.SetActive (true);
		model.fadeFx.FadeOut ();

        MusicController.instance.PlayMusic("StartMenu");
	}
	
	/// <summary>
	/// Goes straight to the campaign, so this button never shows the game-mode panel.
	/// </summary>
	public void OnClickPlay() {
        OnClickCampaign();
	}

	public void OnClickBackToStart() {
		MusicController.instance.PlaySound("Back", false);
		model.startPannel.SetActive (true);
		model.gameModePannel.SetActive (false);
	}

	public void OnClickExit() {
        // Asks for confirmation with a yes/no alert; the application quits only from the callback
        // passed last.
        AlertScreen.Alert(this, LocalizationController.instance.Localize("startmenu_button_exit_alert_title"), LocalizationController.instance.Localize("startmenu_button_exit_alert_text"), AlertScreen.ALERT_YN, null, () => {
            Application.Quit();
        });
	}
		
	public void OnClickVestiary() {
		SceneManager.LoadScene("EquipAndShopScreen", LoadSceneMode.Additive);		
		MusicController.instance.PlaySound("Ok", false);
	}

	public void OnClickCampaign() {
        MusicController.instance.PlaySound("Ok", false);
        model.fadeFx.FadeIn (() => {
        	PlayerStatusScreen.instance.ClearPlayerStatus();
            // Campaign clears the training flag inside the fade callback, whereas free mode sets
            // it before the fade starts.
            GameSettings.isTreinament = false;
        	SceneManager.LoadScene("RoadMapScreen", LoadSceneMode.Single);
        });
	}

	public void OnClickFreeMode() {
        GameSettings.isTreinament = true;
        MusicController.instance.PlaySound("Ok", false);
		model.fadeFx.FadeIn (() => {
            PlayerStatusScreen.instance.ClearPlayerStatus();
            SceneManager.LoadScene("RoadMapScreen", LoadSceneMode.Single);
		});
		
	}	

	public void OnClickConfig() {
		SceneManager.LoadScene("ConfigurationScreen", LoadSceneMode.Additive);
		MusicController.instance.PlaySound("Ok", false);
	}

	public void OnClickRanking() {
        SceneManager.LoadScene("RankingScreen", LoadSceneMode.Additive);
		MusicController.instance.PlaySound("Ok", false);
	}

	public void OnClickLikeFacebook() {
		MusicController.instance.PlaySound("Ok", false);
		model.facebook.FBLike();
	}

	public void OnLogoutFacebook() {
		model.facebook.FBLogout ();
	}

	public void OnLoginGooglePlay() {
		model.gps.GPSSignIn (null);
	}
}
