/*
 * Plays an animated scene intro. Start optionally shows the loading screen while a background
 * scene loads from an asset bundle, removes the fade overlay, with a fade when fadeIn is set, and
 * starts musicName. OnFinishCameraAnim then moves on to nextScene, fading first when fadeOut is
 * set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using AssetBundles;

public class AppSceneAnimationController : MonoBehaviour {
	public FadeImage fadeFx;
	public bool fadeIn;
	public bool fadeOut;
	public bool showLoading;
	public string sceneBundle;
	public string bgScene;
	public string nextScene;
    public string musicName;

	// Use this for initialization
	IEnumerator Start () {
        fadeFx.gameObject.SetActive(true);

		if (showLoading) {
			SceneManager.LoadScene ("InGameLoadingScreen", LoadSceneMode.Additive);
		}

		// The loading screen stays until the bundled scene has finished loading.
		yield return StartCoroutine(LoadLevel());

		if (showLoading) {
			SceneManager.UnloadScene("InGameLoadingScreen");
		}

		if (fadeIn) {
			fadeFx.FadeOut (() => {
				fadeFx.gameObject.SetActive(false);
			});
		} else {
			fadeFx.gameObject.SetActive (false);
		}

        MusicController.instance.PlayMusic(musicName);
	}

	private IEnumerator LoadLevel()
	{
		// Load bundle
		var request = AssetBundleManager.LoadLevelAsync(sceneBundle, bgScene, true); 
		if (request == null)
			yield break;
		yield return StartCoroutine(request);
	}

	/// <summary>
	/// Does nothing while the fade overlay is still active, so a call made during the intro fade is
	/// ignored.
	/// </summary>
	public void OnFinishCameraAnim() {
		if (fadeFx.gameObject.activeInHierarchy)
			return;
		
		if (fadeOut) {
			fadeFx.gameObject.SetActive (true);
			fadeFx.FadeIn (() => {
				SceneManager.LoadScene (nextScene, LoadSceneMode.Single);
			});
		} else {
			SceneManager.LoadScene (nextScene, LoadSceneMode.Single);
		}
	}
}
