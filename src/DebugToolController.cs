/*
 * Provides in-game cheat and test actions behind a debug button. When activeDebug is off, the
 * whole object is destroyed at start; otherwise it persists across scene loads. Opening the panel
 * pauses the game by setting Time.timeScale to 0, and closing it restores 1. Level unlocks only
 * raise a flag, and the save and road-map scene load happen when the panel is closed, so the
 * change takes effect after unpausing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugToolController : MonoBehaviour {

	public bool activeDebug;
	public Button debugButton;
	public GameObject debugPanel;
	public Console console;
	public FPSDisplay fps;
	public Text fpsButtonText;
	
	private bool _changeLevel;

	void Start () {
		debugPanel.SetActive(false);
		_changeLevel = false;

		if(activeDebug){
			SetDebug();
			
		}else{
			
			Destroy(gameObject);
		}
	}

	void SetDebug(){
		debugButton.gameObject.SetActive(true);

		DontDestroyOnLoad(this);
	}

	public void ShowDebugScreen(){
		debugPanel.SetActive(true);
		// At scale 0, physics and time-based motion stop while the panel is open.
		Time.timeScale = 0;
	}

	public void ExitDebugScreen(){
		debugPanel.SetActive(false);
		Time.timeScale = 1;

		if(_changeLevel){

			PersistenceController.instance.SaveGameSettings(false);
			SceneManager.LoadScene("RoadMapScreen", LoadSceneMode.Single);
			_changeLevel = false;
		}
	}

	public void AddCoins(){
		GameSettings.currency += 5000;

		if(PlayerStatusScreen.instance != null){
			PlayerStatusScreen.UpdatePlayerInfo();
		}
	}

	public void ShowConsole(){
		console.show = true;
	}

	public void ShowFramerate(){
		fps.enabled = !fps.enabled;
		fpsButtonText.text = (fps.enabled ? "ESCONDER ":"MOSTRAR ") + "FRAMERATE";
	}

	public void RemoveTutorial(){
		TutorialController.instance.ignoreTutorial = true;
	}

	public void AddLevel(int level){

		if(GameSettings.activateChallenges == null){
			
			AlertScreen.Alert(this, "AVISO", "Use essa ativação na Tela de Mapa");
			return;
		}

		// Marks all four entries of each challenge from 0 to level-1 as 1, then overwrites the
		// last one's fourth entry with the activated status. With level 3, rows 0 to 2 are set and
		// [0,2,3] becomes activated.
		for (int i = 0; i < level; i++) {
			GameSettings.activateChallenges[0,i,0] = 1;
			GameSettings.activateChallenges[0,i,1] = 1;
			GameSettings.activateChallenges[0,i,2] = 1;
			GameSettings.activateChallenges[0,i,3] = 1;
		}

		GameSettings.activateChallenges[0,level-1,3] = LBVAValues.CHALLENGE_STATUS_ACTIVATED;
		_changeLevel = true;
	}

	public void WinLevel(){

		if(SceneManager.GetSceneByName("CoreLoopGame").name == null){
			AlertScreen.Alert(this, "AVISO", "Use essa ativação na Tela de Jogo");
			return;
		}

		GameSettings.finishGameStatus = GameSettings.GAME_STATUS_PLAYER_WIN;
		SceneManager.LoadScene("GameOverScreen", LoadSceneMode.Additive);
	}

	public void ShowFinal(){

		if(GameSettings.activateChallenges == null){
			AlertScreen.Alert(this, "AVISO", "Use essa ativação na Tela de Mapa");
			return;
		}
		GameSettings.showingLevelFinal = true;
		SceneManager.LoadScene("HQStory", LoadSceneMode.Single);
	}
	
	//Methods for ads
	
	public void ShowVideoAd(){
		// Each ad call does nothing when no ad is available.
		Debug.Log("chamando video ad");
		if(Heyzap.HZVideoAd.IsAvailable()){
			Heyzap.HZVideoAd.Show();
		}
	}
	
	public void ShowRewardVideoAd(){
		Debug.Log("chamando reward ad");
		if(Heyzap.HZIncentivizedAd.IsAvailable()){
			Heyzap.HZIncentivizedAd.Show();
		}
	}
}
