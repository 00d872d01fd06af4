/*
 * Shows a modal alert by loading the AlertScreen scene additively in a coroutine run on the
 * caller. It then fills in the title and message and shows either a single OK button or the Yes/No
 * pair. Each button is wired to run its callback, play a sound and unload the scene by name. The
 * class holds no fields, so every call sets up its scene from scratch.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;

public class AlertScreen
{
    /// <summary>
    /// Mode values for modalType. Any other value leaves all three buttons in whatever active state
    /// the scene gives them.
    /// </summary>
    public const int ALERT_OK = 0;
    public const int ALERT_YN = 1;

    /// <summary>
    /// These are the same two mode values under other names.
    /// </summary>
    public static class AlertType
    {
        public const int OK = ALERT_OK;
        public const int OPTIONS = ALERT_YN;
    }

    /// <summary>
    /// Returns at once, and the alert appears only after the scene has loaded, so code after this
    /// call runs before the dialog is visible. The coroutine runs on the caller, so the caller must
    /// stay active for the alert to appear.
    /// </summary>
    public static void Alert(MonoBehaviour caller, string title, string message, int modalType = ALERT_OK, System.Action cbok = null, System.Action cby = null, System.Action cbn = null)
    {
        caller.StartCoroutine(AlertCoroutine(title,
            message,
            modalType,
            cbok,
            cby,
            cbn));
    }
    private static IEnumerator AlertCoroutine(string title, string message, int modalType = ALERT_OK, System.Action cbok = null, System.Action cby = null, System.Action cbn = null)
    {
        // Waiting for the load is needed because the scene's root objects can't be read until it
        // has loaded.
        yield return SceneManager.LoadSceneAsync("AlertScreen", LoadSceneMode.Additive);
        Scene scene = SceneManager.GetSceneByName("AlertScreen");
        MusicController.instance.PlaySound("Alert");
        GameObject[] gos = scene.GetRootGameObjects();
        Transform pannel = null;
        // Only the first root object named Canvas is searched for the panel.
        foreach(GameObject go in gos)
        {
            if(go.name == "Canvas")
            {
                pannel = go.transform.FindChild("AlertPannel");
                break;
            }
        }
        pannel.FindChild("BackgroundBox").FindChild("TituloRoxo").FindChild("Titulo").GetComponent<Text>().text = title;
        pannel.FindChild("Aviso").GetComponent<Text>().text = message;
        if(modalType == ALERT_OK)
        {
            pannel.FindChild("BotaoOk").gameObject.SetActive(true);
            pannel.FindChild("BotaoNao").gameObject.SetActive(false);
            pannel.FindChild("BotaoSim").gameObject.SetActive(false);
        }
        else if(modalType == ALERT_YN)
        {
            pannel.FindChild("BotaoOk").gameObject.SetActive(false);
            pannel.FindChild("BotaoNao").gameObject.SetActive(true);
            pannel.FindChild("BotaoSim").gameObject.SetActive(true);
        }
        // Listeners are added to all three buttons, including hidden ones. Each listener runs its
        // callback before it plays the sound and unloads the scene.
        pannel.FindChild("BotaoOk").GetComponent<Button>().onClick.AddListener(() => 
            {
                if(cbok != null) cbok();
                MusicController.instance.PlaySound("Ok");
                SceneManager.UnloadScene("AlertScreen");
            });
        pannel.FindChild("BotaoSim").GetComponent<Button>().onClick.AddListener(() => 
            {
                if(cby != null) cby();
                MusicController.instance.PlaySound("Ok");
                SceneManager.UnloadScene("AlertScreen");
            });
        // The No button plays the Back sound instead of Ok.
        pannel.FindChild("BotaoNao").GetComponent<Button>().onClick.AddListener(() => 
            {
                if(cbn != null) cbn();
                MusicController.instance.PlaySound("Back");
                SceneManager.UnloadScene("AlertScreen");
            });
    }
}
