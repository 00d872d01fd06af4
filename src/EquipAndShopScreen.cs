/*
 * Runs the store and equip scene. It shows the panel named by the static initialScreen and moves
 * the PlayerStatusScreen object into this canvas while open. BackToMenu puts it back under its old
 * parent before the scene unloads.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class EquipAndShopScreen : MonoBehaviour {

	public GameObject[] screens;
	public static string initialScreen = string.Empty;

	private Transform _oldParent;

	void Start () 
	{
		// initialScreen must be set before the scene loads. When it is empty, the panels stay as
		// the scene places them.
		if(initialScreen != string.Empty) ToggleScreen(initialScreen);

		if(PlayerStatusScreen.instance != null)
		{
			_oldParent = PlayerStatusScreen.instance.transform.parent;
			PlayerStatusScreen.instance.transform.SetParent(GetComponent<Canvas>().transform);
		}
		
		string customEvent = "openStore";
		Dictionary<string, object> eventData = new Dictionary<string, object>();
		eventData.Add ("whereSceneWasLoaded", SceneManager.GetActiveScene().name);
		Analytics.CustomEvent(customEvent, eventData);
	}

	public void ToggleScreen(string screen)
	{
		for(int i = 0; i < screens.Length; i++)
		{
			// Activates only the panel whose name equals screen, so an unknown name hides them
			// all.
			screens[i].SetActive(screens[i].name == screen);
		}
		MusicController.instance.PlaySound("Ok");
		PersistenceController.instance.SaveGameSettings();
	}

	public void BackToMenu()
	{
		if(PlayerStatusScreen.instance != null)
		{
			// Restores the parent saved in Start so the status screen isn't unloaded along with
			// this canvas.
			PlayerStatusScreen.instance.transform.SetParent(_oldParent);
		}
		MusicController.instance.PlaySound("Back");
		PersistenceController.instance.SaveGameSettings();
		SceneManager.UnloadScene("EquipAndShopScreen");
	}
}
