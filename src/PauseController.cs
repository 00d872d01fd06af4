/*
 * Toggles the pause state. Each CheckPause call flips a static flag, then either freezes time and
 * additively loads the PauseScreen scene, or restores time and unloads that scene.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseController : MonoBehaviour 
{
	private static bool _isPaused = false;
	public Button pauseButton;

	public static bool isPaused
	{
		get {
			return _isPaused;
		}
	}

	void Awake()
	{
		pauseButton.gameObject.SetActive(!GameSettings.gotoFirstLevelImmediatly);
	}

	/// <summary>
	/// Pausa o jogo e mostra a tela de pause.
	/// </summary>
	public void CheckPause()
	{
		_isPaused = !_isPaused;

		if(_isPaused)
		{
			MusicController.instance.PlaySound("Pause");
			Time.timeScale = 0;
			SceneManager.LoadScene("PauseScreen", LoadSceneMode.Additive);
		}
		else
		{
			MusicController.instance.PlaySound("Unpause");
			Time.timeScale = 1;
			SceneManager.UnloadScene("PauseScreen");
		}
	}

	void OnDestroy(){
		// Clears the static flag so the next controller does not start paused.
		_isPaused = false;
	}
}
