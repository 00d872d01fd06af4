/*
 * Runs the startup logo sequence. It hides the logo, sets up the asset bundle manager from
 * StreamingAssets, loads localization and picks a language from the system language. It then fades
 * the logo in, holds it, fades it out and loads the Application scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using AssetBundles;

public class HCLogoView : MonoBehaviour 
{
	public Image 					logo;

	IEnumerator Start () 
	{
		logo.CrossFadeAlpha(0f, 0f, true);
		logo.gameObject.SetActive(true);

		// Start waits for the manifest request to finish before localization loads.
		yield return StartCoroutine(Initialize());

		// Load localization from StreamingAssets folder.
		yield return StartCoroutine(LocalizationController.instance.LoadFromAssetBundle());
		switch (Application.systemLanguage.ToString())
        {
            case "Portuguese":
                LocalizationController.instance.language = "pt-BR";
                break;
            case "Spanish":
                LocalizationController.instance.language = "es";
                break;
            case "French":
                LocalizationController.instance.language = "fr";
                break;
            // Any system language not listed falls back to English.
            default: 
                LocalizationController.instance.language = "en";
                break;
        }

		logo.CrossFadeAlpha(1f, 1f, false);

		MusicController.instance.PlaySound("LogoJingle");

		// The logo is visible for about 3 s: a 1 s fade-in, then full alpha. The fade-out takes 1
		// s, and the scene loads after 1.2 s, leaving 0.2 s of slack.
		yield return new WaitForSeconds(3.0f);
		logo.CrossFadeAlpha(0, 1, false);
		yield return new WaitForSeconds(1.2f);

		SceneManager.LoadScene("Application");
	}

	protected IEnumerator Initialize()
    {
        AssetBundleManager.SetSourceAssetBundleURL(Application.streamingAssetsPath + "/");
        Debug.Log("ANDROID");

        // Initialize AssetBundleManifest which loads the AssetBundleManifest object.
        var request = AssetBundleManager.Initialize();
        if (request != null)
            yield return StartCoroutine(request);
    }
}
