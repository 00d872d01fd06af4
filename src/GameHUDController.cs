/*
 * Drives the in-game HUD through a GameHUDModel that holds scene references and counters: points,
 * timers, power-up buttons, the stamina bar and combo badges. Awake hides optional elements and
 * sets the static instance other code uses. StartHUD sets up a round before the countdown
 * coroutines run. StartTimerCountdown relies on the timer visibility and initialTimer that
 * StartHUD leaves in the model. It also stores the verification callback that VerifPoints later
 * runs. Player combo display keeps one tracked coroutine, so a newer combo cancels the pending
 * hide of an older one.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

public class GameHUDController : MonoBehaviour {

	private static GameHUDController _instance;

	public GameHUDModel model;

	/// <summary>
	/// Power-up data and sprites are matched by index; the sprite list needs at least as many
	/// entries as the data list.
	/// </summary>
	private List<int> _powerUpsData;
	private List<Sprite> _powerUpsSprite;

	/// <summary>
	/// Tracks whether the breathing loop is playing, so UpdateStaminaBar starts and stops it once
	/// per threshold crossing instead of every call.
	/// </summary>
	private bool _isBreathing;
	private Coroutine _comboAnimation;

	public float comboAnimationTime = 2.2f;

	void Awake(){
		_instance = this;

		foreach(Button power in model.powerUpsButtons){
			power.gameObject.SetActive(false);
		}

		// One saved interactable flag per button, all false until DisablePUsButtons records real
		// states.
		model.powerUpsButtonsEnabled = new bool[model.powerUpsButtons.Length];

		model.combox2.gameObject.SetActive(false);
		model.combox3.gameObject.SetActive(false);

		model.extraTimeTxt.gameObject.SetActive (false);
	}

	public void StartHUD(bool hasOpponent = true, bool hasTime = true, List<int> powerUpsData = null, List<Sprite> powerUpsSprite = null, Sprite opponentImage = null, int initialPlayerPoints = 0, int initialOpponentPoints = 0, int initialTimer = 40) {

		model.opponentStatus.SetActive(hasOpponent);

		model.playerPoints   = initialPlayerPoints;
		model.opponentPoints = initialOpponentPoints;

		// Only the first nonzero value sticks, so a later StartHUD keeps the original round length
		// for StartTimerCountdown while model.timer takes the new value.
		if(model.initialTimer == 0) {
			model.initialTimer = initialTimer;
		}

		model.timer = initialTimer;

		model.timerTxt.gameObject.SetActive(hasTime);
		model.timerHolder.gameObject.SetActive(hasTime);

		_powerUpsData = powerUpsData;
		_powerUpsSprite = powerUpsSprite;

		if (opponentImage != null) {
			model.opponentImage.sprite = opponentImage;
		}

		// The avatar is used only if its pixels are not all the same colour; for a 2x2 texture of
		// four identical pixels, nonEmpty stays false and the current sprite is kept.
		if(Social.localUser.image != null) {
			bool nonEmpty = false;
			
			Color[] pixelColors = Social.localUser.image.GetPixels ();
			
			Color firstPixel = pixelColors [0];
			foreach(Color c in pixelColors) {
				if(firstPixel != c) {
					nonEmpty = true;
					break;
				}
			}
			
			if(nonEmpty) {
				model.playerImage.sprite = Sprite.Create(Social.localUser.image, new Rect (0, 0, Social.localUser.image.width, Social.localUser.image.height), new Vector2(0.5f, 0.5f));
			}
		}

		UpdatePowerUpButtons ();
		UpdateStaminaBar ();
	}

	/// <summary>
	/// Buttons show only when the data count fits the button array; with 5 entries and 4 buttons,
	/// none are shown.
	/// </summary>
	public void UpdatePowerUpButtons() {
		if(_powerUpsData != null) {
			for(int i = 0; i < _powerUpsData.Count; i++) {
				if(_powerUpsData.Count <= model.powerUpsButtons.Length) {
					model.powerUpsButtons[i].gameObject.SetActive(true);

					model.powerUpsButtons[i].image.sprite = _powerUpsSprite[i];
				}
			}
		}
	}

	/// <summary>
	/// Saves each button's interactable state before locking it; EnablePUsButtons restores those
	/// states. Calling Enable first sets every button to false from the fresh array.
	/// </summary>
	internal void DisablePUsButtons ()
	{
		if(_powerUpsData != null) {
			for(int i = 0; i < _powerUpsData.Count; i++) {
				if(_powerUpsData.Count <= model.powerUpsButtons.Length) {
					model.powerUpsButtonsEnabled [i] = model.powerUpsButtons [i].interactable;
					model.powerUpsButtons[i].interactable = false;
				}
			}
		}
	}

	internal void EnablePUsButtons ()
	{
		if(_powerUpsData != null) {
			for(int i = 0; i < _powerUpsData.Count; i++) {
				if(_powerUpsData.Count <= model.powerUpsButtons.Length) {
					model.powerUpsButtons[i].interactable = model.powerUpsButtonsEnabled [i];
				}
			}
		}
	}

	/// <summary>
	/// With initialGetReadyCounter at 3, the tick sound plays three times one second apart, then
	/// the callback runs, then the start sound plays.
	/// </summary>
	public IEnumerator StartCountdownToPlay(System.Action callback = null) {
		
		model.countTxt.gameObject.SetActive(true);

		model.getReadyCounter = model.initialGetReadyCounter;

		while(model.getReadyCounter > 0) {
			MusicController.instance.PlaySound("Countdown");
			yield return new WaitForSeconds(1.0f);
			model.getReadyCounter--;
		}


		if(callback != null) {
			callback();
		}

		MusicController.instance.PlaySound("CountdownStart");

		model.countTxt.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns at once, without calling the callback, when StartHUD hid the timer. Each pass waits
	/// one second, so an initialTimer of 40 gives about 40 seconds.
	/// </summary>
	public IEnumerator StartTimerCountdown(System.Action callback = null, System.Action verifCallback = null, bool extendedTime = false) {

		model.verifGameCallback = verifCallback;

		if(!model.timerTxt.gameObject.activeSelf) yield break;

		int alreadyShowExt = 0;

		model.timer = model.initialTimer;

		while(model.timer > 0) {

			// The sound and label text are set on the first two ticks only.
			if (extendedTime && alreadyShowExt < 2) {
				MusicController.instance.PlaySound ("CountdownStart");
				model.extraTimeTxt.gameObject.SetActive(true);
				model.extraTimeTxt.text = LocalizationController.instance.Localize ("gameover_extentedTime");
			}

			// Alert sound and pulse happen on each of the last ten seconds, from 10 down to 1.
			if(model.timer < 11) {
				MusicController.instance.PlaySound("Alert10sec");
				iTween.ScaleFrom(model.timerTxt.gameObject, 
				                 iTween.Hash("time", 0.8f, 
				            		"scale", new Vector3(3, 3, 3)));
			}

			yield return new WaitForSeconds (1.0f);
			alreadyShowExt++;
			// Keeps the extra-time label visible after the first and second ticks and hides it
			// from the third on.
			model.extraTimeTxt.gameObject.SetActive(extendedTime && alreadyShowExt < 3);
			model.timer--;
		}

		if(callback != null) {
			callback();
		}
	}

	public void UpdateStaminaBar() {

		// The bar width in UI units equals the stamina value directly.
		model.staminaBar.rectTransform.sizeDelta = new Vector2 (GameSettings.stamina, model.staminaBar.rectTransform.rect.height);

		if(GameSettings.stamina < 30f && !_isBreathing) {
			MusicController.instance.PlaySound("breathing", true);
			_isBreathing = true;
		} else if(GameSettings.stamina >= 30f && _isBreathing) {
			MusicController.instance.StopSound("breathing");
			_isBreathing = false;
		}
	}

	public void VerifPoints()
	{
		if(model.verifGameCallback != null)
			model.verifGameCallback ();
	}

	/// <summary>
	/// Combos above 8 use the combox3 badge, others combox2. Any running badge coroutine is stopped
	/// first so its delayed StopComboAnimation cannot hide the new badge early.
	/// </summary>
	public void ShowComboPlayer() {

		GameObject combo = model.playerStatus.transform.FindChild ("Combo").gameObject;
		combo.SetActive (true);

		combo.transform.FindChild ("ComboPointer").GetComponent<Text> ().text = "x" + GameSettings.comboSequence;

		if(_comboAnimation != null) StopCoroutine (_comboAnimation);
		if(GameSettings.comboSequence > 8) {
			model.combox2.gameObject.SetActive (false);
			model.combox3.gameObject.SetActive (true);
			
			_comboAnimation = StartCoroutine (AnimateCombo (model.combox3));
		} else {

			model.combox2.gameObject.SetActive (true);
			model.combox3.gameObject.SetActive (false);
			
			_comboAnimation = StartCoroutine (AnimateCombo (model.combox2));
		}
		// Scale is reset to 1 before ScaleFrom, so the tween always ends at normal size even if an
		// earlier pulse was still running.
		combo.transform.localScale = new Vector3 (1, 1, 1);
		iTween.ScaleFrom(combo, 
		                 iTween.Hash("time", 0.8f, 
		            		"scale", new Vector3(3, 3, 3)));
	}

	public void ShowComboOpponent() {
		GameObject combo = model.opponentStatus.transform.FindChild ("Combo").gameObject;
		combo.SetActive (true);
		
		combo.transform.FindChild ("ComboPointer").GetComponent<Text> ().text = "x" + GameSettings.opponentComboSequence;

		combo.transform.localScale = new Vector3 (1, 1, 1);
		
		iTween.ScaleFrom(combo, 
		                 iTween.Hash("time", 0.8f, 
		            		"scale", new Vector3(3, 3, 3)));
	}

	public void HideComboPlayer() {
		GameObject combo = model.playerStatus.transform.FindChild ("Combo").gameObject;
		combo.SetActive (false);

		StopComboAnimation ();
	}

	public void HideComboOpponent() {
		GameObject combo = model.opponentStatus.transform.FindChild ("Combo").gameObject;
		combo.SetActive (false);
	}

	/// <summary>
	/// Plays the badge animation, then stops and hides both badges after comboAnimationTime
	/// seconds.
	/// </summary>
	IEnumerator AnimateCombo(GameObject combo){

		combo.GetComponent<Animation>().Play();
		yield return new WaitForSeconds (comboAnimationTime);
		StopComboAnimation ();
	}

	void StopComboAnimation(){
		model.combox2.GetComponent<Animation>().Stop();
		model.combox3.GetComponent<Animation>().Stop();

		model.combox2.gameObject.SetActive (false);
		model.combox3.gameObject.SetActive (false);
	}

	public static GameHUDController instance  {
		get {
			return _instance;
		}
	}
}
