/*
 * Shows a rating prompt until the player answers it. CallRating borrows the caller to run a
 * coroutine that additively loads RateScreen, plays an alert and wires three buttons on its
 * AlertPannel. Botao1 opens the store page and Botao3 declines; both set the stored flag so later
 * calls skip the prompt. Botao2 only closes the prompt and leaves the flag at 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class RatingScreen {
    public RatingScreen () {}

    public static void CallRating (MonoBehaviour caller) {
        // A missing key reads as 0, so the prompt shows the first time this is called.
        if (PlayerPrefs.GetInt("metaDataLBVA_Rating") == 0) {
            caller.StartCoroutine(AlertCoroutine());
        }
    }

    static IEnumerator AlertCoroutine () {
        // Waiting for the load lets the scene's root objects be searched.
        yield return SceneManager.LoadSceneAsync("RateScreen", LoadSceneMode.Additive);

		Scene scene = SceneManager.GetSceneByName("RateScreen");

        MusicController.instance.PlaySound("Alert",false);

        GameObject[] gos = scene.GetRootGameObjects();
        Transform pannel = null;

        foreach (GameObject go in gos) {
            if (go.name == "Canvas") {
                pannel = go.transform.FindChild("AlertPannel");
                break;
            }
        }

        pannel.FindChild("Botao1").GetComponent<Button>().onClick.AddListener(() => {
            Application.OpenURL("market://details?id=com.example.samplegame");
            PlayerPrefs.SetInt("metaDataLBVA_Rating",1);
            PlayerPrefs.Save();
            MusicController.instance.PlaySound("Ok",false);
            SceneManager.UnloadScene("RateScreen");
        });

        pannel.FindChild("Botao2").GetComponent<Button>().onClick.AddListener(() => {
            MusicController.instance.PlaySound("Ok", false);
            SceneManager.UnloadScene("RateScreen");
        });

        pannel.FindChild("Botao3").GetComponent<Button>().onClick.AddListener(() => {
            PlayerPrefs.SetInt("metaDataLBVA_Rating",1);
            PlayerPrefs.Save();
            MusicController.instance.PlaySound("Back",false);
            SceneManager.UnloadScene("RateScreen");
        });
    }
}
