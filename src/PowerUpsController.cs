/*
 * Applies the power-ups chosen on the in-game buttons to fields of the model, which it finds by
 * name through reflection. A click maps the button to a power-up entry in the loaded metadata and
 * builds a field name from it. CallPowerUp then spends one owned unit, updates the button's UI and
 * starts the coroutine that matches the entry's icon name. Timed effects save the original value
 * in _originalPUValues. They restore it when the _PUCalls count for their slot drops back to zero,
 * so overlapping uses of the same kind restore only once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using System.Reflection;

public class PowerUpsController : MonoBehaviour {

	public PowerUpsModel model;
	/// <summary>
	/// Metadata entries indexed by power-up ID; each needs iconName, target and effectTime, and
	/// every coroutine except route correction also reads value.
	/// </summary>
	JsonData[] _powerUps;
	bool _usingTimerPowerUp = false;
	/// <summary>
	/// One box per slot: the int -999 marks a slot with no saved original, while a saved value is a
	/// float, Vector3 or Vector2 depending on the effect, which is how the coroutines tell the two
	/// apart.
	/// </summary>
	object[] _originalPUValues;
	int[] _PUCalls;
	/// <summary>
	/// Groups of icon names that change the same model values and therefore share one slot for
	/// counting and for the saved original.
	/// </summary>
	static readonly string[][] _sharedKinds = { new[]{"perfect", "focus"}, new[]{"slow_motion", "freeze"} };

	void Start() {
		// Indexed by the same power-up IDs stored in GameSettings.selectedPowerUps and
		// GameSettings.buyedPowerUps.
		_powerUps = PersistenceController.instance.LoadMetaData("metaDataLBVA_PowerUps");
		_originalPUValues = new object[]{-999,-999,-999,-999,-999,-999,-999,-999,-999,-999,-999,-999,-999,-999,-999,-999,-999};
		// Slot indices used with both arrays are power-up indices from SharedSlot, so they must
		// fit within these 17 entries.
		_PUCalls = new int[17];
	}



	/******************************************************
	 * 
	 * 		FUNÇÕES GERAIS 
	 * 
	******************************************************/
	public void OnClickPowerUp(Button button) {
		// Clicks are ignored while paused or while the model's input component is inactive, so
		// nothing is spent then.
		if( PauseController.isPaused )
			return;
		
		if(!model.input.isActiveAndEnabled)
			return;

		// The button name from character 11 on is a one-based button number; a suffix of "3" gives
		// index 2 of selectedPowerUps, which holds the power-up ID.
		int buttonID = int.Parse(button.name.Substring(11))-1;
		int powerUp = GameSettings.selectedPowerUps[buttonID];
		string powerUpTarget = string.Empty;
		// powerUpTarget is optional: a missing key throws, the catch swallows it and the suffix
		// stays empty, so the field name is just the target value.
		try{
			powerUpTarget = _powerUps[powerUp]["powerUpTarget"].ToString();
		} catch (Exception){}
		string powerUpfunction = _powerUps[powerUp]["target"].ToString() + powerUpTarget;
		GameSettings.usedPowerups++;
		// GetField with only a name finds public instance fields, so the target must be a public
		// field of the model; CallPowerUp looks it up again to read its value.
		if (model.GetType().GetField(powerUpfunction) != null) {
			CallPowerUp(powerUp, powerUpfunction, button);
		} else {
			Debug.LogError ("Função ou Alvo não encontrado");
		}
	}
	/// <summary>
	/// Spends one owned unit of pwID, locks the button while its watch animation runs and
	/// dispatches on iconName; the value of the named model field goes to the coroutine and must
	/// match its cast (BallController or GameObject).
	/// </summary>
	public void CallPowerUp(int pwID, string target, Button button) {
		JsonData info = _powerUps [pwID];
		Type thisType = model.GetType();
		FieldInfo fInfo = thisType.GetField(target);
		object targetObject = fInfo.GetValue (model); 
		float effectTime = float.Parse(info["effectTime"].ToString());

		GameSettings.buyedPowerUps [pwID]--;
		button.interactable = false;
		button.transform.FindChild("RemainingPU").GetComponent<Text>().text = GameSettings.buyedPowerUps[pwID].ToString();
		button.transform.FindChild ("Time").GetComponent<TimeWatchAnimationView> ().StartTime (effectTime, GameSettings.buyedPowerUps[pwID]);
		int buttonID = int.Parse(button.name.Substring(11))-1;
		// The slot comes from the button's selected power-up, the same ID OnClickPowerUp passed as
		// pwID.
		int slot = SharedSlot(GameSettings.selectedPowerUps[buttonID]);
		// The count rises before StartCoroutine because a coroutine runs to its first yield at
		// once: instant effects decrement it in that first step and PUChangePointValue reads it
		// there.
		_PUCalls [slot]++;
		MusicController.instance.PlaySound ("PowerUpUse", false);
		switch (info["iconName"].ToString ()) {
		case "perfect":
		case "focus":
			StartCoroutine (PUChangeAimVariance(info, targetObject, effectTime, slot));
			break;
		case "route_correction":
			StartCoroutine (PURouteCorrection(info, targetObject, effectTime, slot));
			break;
		case "bigger_rim":
			StartCoroutine (PUScaleRim(info,targetObject,effectTime, slot));
			// Only the bigger-rim, extra-ball, multiple-ball and 3-point cases raise
			// isUsingPowerup on the ball controller.
			model.selfBallController.isUsingPowerup = true;
			break;
		case "curryup":
			StartCoroutine (PUThrowExtraBalls(info,targetObject,effectTime, slot));
			model.selfBallController.isUsingPowerup = true;
			break;
		case "multiples_balls":
			StartCoroutine (PUThrowMultipleBalls(info,targetObject,effectTime, slot));
			model.selfBallController.isUsingPowerup = true;
			break;
		case "3points":
			StartCoroutine (PUChangePointValue(info,targetObject,effectTime, slot));
			model.selfBallController.isUsingPowerup = true;
			break;
		case "x2":
		case "x3":
			StartCoroutine (PUChangeMultiplierValue(info,targetObject,effectTime, slot));
			break;
		case "stamina_x1":
		case "stamina_x2":
		case "stamina_x3":
			StartCoroutine (PUChangeStaminaValue(info,targetObject,effectTime, slot));
			break;
		case "slow_motion":
		case "freeze":
			StartCoroutine (PUChangeSpeedAnimation(info,targetObject,effectTime, slot));
			break;
		}
		Debug.Log ("chamando efeito " + info["iconName"].ToString ());
	}

	/// <summary>
	/// Power-ups that change the same values (the aim, the opponent's speeds) count their calls and keep
	/// the original values in one slot, the first of them, so the last one to end restores the original.
	/// </summary>
	int SharedSlot(int pwID) {
		string kind = _powerUps[pwID]["iconName"].ToString();
		foreach (string[] kinds in _sharedKinds) {
			if (Array.IndexOf(kinds, kind) < 0) continue;
			// Kinds outside every group keep their own ID as slot; a grouped kind returns the
			// lowest index whose icon is in its group, e.g. perfect at 4 and focus at 7 both use
			// slot 4.
			for (int i = 0; i < _powerUps.Length; i++) {
				if (Array.IndexOf(kinds, _powerUps[i]["iconName"].ToString()) >= 0) return i;
			}
		}
		// Reached only for ungrouped kinds, since a grouped pwID matches itself in the loop.
		return pwID;
	}

	/******************************************************
	 * 
	 * 		FUNÇÕES ESPECIFICAS 
	 * 
	******************************************************/
	IEnumerator PUChangeStaminaValue(JsonData info, object targetPlayer, float effectTime, int slot){
		BallController ball = (BallController) targetPlayer;
		// Stamina is added once and the count is returned at once, so effectTime isn't waited on
		// and repeated uses add up.
		ball.stamina += float.Parse(info["value"].ToString());
		GameHUDController.instance.UpdateStaminaBar();
		MusicController.instance.PlaySound ("PowerUp_stamina", false);
		_PUCalls [slot]--;
		yield return null;
	}
	IEnumerator PUChangeAimVariance(JsonData info, object targetPlayer, float effectTime, int slot) {
		BallController ball = (BallController) targetPlayer;

		// Se não houver nenhum PU original antes, salva o original
		if (_originalPUValues[slot].GetType().Equals(typeof(int)) && (int)_originalPUValues[slot] == -999) {
			_originalPUValues[slot] = ball.model.forceXMultiplier;
		}
		// Later overlapping uses read the value saved by the first use, not the already changed
		// one, so the restore at zero returns the true original.
		float originalValue = (float)_originalPUValues [slot];

		ball.model.forceXMultiplier = float.Parse(info["value"].ToString());
		yield return new WaitForSeconds (effectTime);
		_PUCalls [slot]--;
		// Only the last overlapping use to finish restores; perfect and then focus one second
		// later restore when the second timer ends.
		if (_PUCalls [slot] == 0) {
			ball.model.forceXMultiplier = originalValue;
			_originalPUValues [slot] = -999;
		}
	}
	IEnumerator PURouteCorrection(JsonData info, object targetPlayer, float effectTime, int slot) {
		BallController ball = (BallController) targetPlayer;
		// Re-throws the ball with the fixed vectors (0,0) and (0,1), the same arguments the
		// projectile balls use.
		ball.Throw (new object[]{new Vector2(0,0), new Vector2(0,1)});
		_PUCalls [slot]--;
		yield return null;
	}
	IEnumerator PUScaleRim(JsonData info, object target, float effectTime, int slot) {
		GameObject cesta = (GameObject)target;

		//Mando ele aumentar a cesta
		float escala = float.Parse (info ["value"].ToString ());

		// Se não houver nenhum PU original antes, salva o original
		if (_originalPUValues[slot].GetType().Equals(typeof(int)) && (int)_originalPUValues[slot] == -999) {
			_originalPUValues [slot] = cesta.transform.localScale;
		}
		Vector3 escalaOriginal = (Vector3) _originalPUValues [slot];

		// Tweens the rim's local scale uniformly to value over 0.5 s; the restore below tweens
		// back to the saved scale the same way.
		iTween.ScaleTo(cesta, iTween.Hash("time",0.5f,"scale", new Vector3(escala,escala,escala),"isLocal",true));
		MusicController.instance.PlaySound ("PowerUp_" + info["iconName"].ToString(), false);

		yield return new WaitForSeconds (effectTime);
		_PUCalls [slot]--;
		if (_PUCalls [slot] == 0) {
			iTween.ScaleTo(cesta, iTween.Hash("time",0.5f,"scale", escalaOriginal,"isLocal",true));
			// The ending sound uses the icon name with "2" appended.
			MusicController.instance.PlaySound ("PowerUp_" + info["iconName"].ToString()+"2", false);
			_originalPUValues [slot] = -999;
		}
	}
	IEnumerator PUChangePointValue(JsonData info, object targetPlayer, float effectTime, int slot) {
		BallController ball = (BallController) targetPlayer;

		// Se não houver nenhum PU original antes, salva o original
		if (_originalPUValues[slot].GetType().Equals(typeof(int)) && (int)_originalPUValues[slot] == -999) {
			_originalPUValues [slot] = ball.model.pointValue;
		}
		int initialValue = (int)_originalPUValues [slot];

		// Value times active count: with value 3 one use sets 3, and a second use starting before
		// the first ends sets 6.
		ball.model.pointValue = int.Parse(info["value"].ToString()) * _PUCalls [slot];
		// Ends not by time but when the ball reports restarting, then restores, decrements and
		// clears the saved original whether or not other uses remain.
		while (ball.restarting == false) {
			yield return null;
		}
		ball.model.pointValue = initialValue;
		_PUCalls [slot]--;
		_originalPUValues [slot] = -999;
	}
	IEnumerator PUChangeMultiplierValue(JsonData info, object targetPlayer, float effectTime, int slot) {
		BallController ball = (BallController) targetPlayer;
		// Hands the multiplier value straight to StartComboFX and returns the count at once.
		ball.StartComboFX (int.Parse (info ["value"].ToString ()));
		_PUCalls [slot]--;
		yield return null;
	}
	IEnumerator PUChangeSpeedAnimation(JsonData info, object targetPlayer, float effectTime, int slot) {
		BallController ball = (BallController) targetPlayer;

		// Se não houver nenhum PU original antes, salva o original
		if (_originalPUValues[slot].GetType().Equals(typeof(int)) && (int)_originalPUValues[slot] == -999) {
			// Saves animation speed and gravity together as one Vector2 so one slot restores both;
			// index 0 is speed, 1 is gravity.
			_originalPUValues [slot] = new Vector2(ball.model.charAnimSpeed, ball.model.gravity);
		}
		float initialSpeed = ((Vector2)_originalPUValues [slot])[0];
		float initialBallSpeed = ((Vector2)_originalPUValues [slot])[1];

		float speed = float.Parse (info ["value"].ToString ());
		ball.model.charAnimSpeed = speed;
		// Gravity is the negative of the value, so 0.5 gives animation speed 0.5 and gravity -0.5.
		ball.SetGravity(-speed);

		MusicController.instance.PlaySound ("PowerUp_" + info["iconName"].ToString(), false);

		yield return new WaitForSeconds (effectTime);
		_PUCalls [slot]--;
		if (_PUCalls [slot] == 0) {
			ball.model.charAnimSpeed = initialSpeed;
			ball.SetGravity(initialBallSpeed);
			_originalPUValues [slot] = -999;
		}
	}
	IEnumerator PUThrowMultipleBalls(JsonData info, object targetPlayer, float effectTime, int slot) {
		BallController ball = (BallController) targetPlayer;
		int qtde = int.Parse(info["value"].ToString());
		GameObject[] balls = new GameObject[qtde];

		// Delays chain after queued extra balls: if the last one in extraBasketBalls has delayTime
		// 0.3, new balls start at 0.4, 0.5 and so on.
		float delayTime = 0.1f;
		if(ball.model.extraBasketBalls.Count > 0){
			delayTime += ball.model.extraBasketBalls[ball.model.extraBasketBalls.Count-1].delayTime;
		}
		for (int i = 0; i < qtde; i++) {
			balls [i] = Instantiate (ball.model.basketBallView);
			balls [i].AddComponent<ProjectileBasketBall> ();
			StartCoroutine (balls [i].GetComponent<ProjectileBasketBall> ().Throw (ball, new object[]{new Vector2 (0, 0), new Vector2 (0, 1)}, delayTime, false));
			delayTime += 0.1f;
			// Each clone is added to extraBasketBalls, which lets later uses read its delay and
			// chain after it.
			ball.model.extraBasketBalls.Add(balls[i].GetComponent<ProjectileBasketBall> ());
		}
		_PUCalls [slot]--;
		yield return null;
	}
	IEnumerator PUThrowExtraBalls(JsonData info, object targetPlayer, float effectTime, int slot) {
		BallController ball = (BallController) targetPlayer;
		int qtde = int.Parse(info["value"].ToString());
		GameObject[] balls = new GameObject[qtde];
		// Clones spawn at the camera's z with x 0 and y 5 and start 0.2 s, 0.3 s and so on; unlike
		// PUThrowMultipleBalls they don't chain after earlier balls and pass true as Throw's last
		// argument.
		Vector3 position = Camera.main.transform.position;
		position.x = 0;
		position.y = 5;
		float delayTime = 0.2f;
		for (int i = 0; i < qtde; i++) {
			balls [i] = Instantiate (ball.model.basketBallView, position, ball.model.basketBallView.transform.rotation);
			balls [i].AddComponent<ProjectileBasketBall> ();
			StartCoroutine (balls [i].GetComponent<ProjectileBasketBall> ().Throw (ball, new object[]{new Vector2 (0, 0), new Vector2 (0, 1)}, delayTime, true));
			delayTime += 0.1f;
			ball.model.extraBasketBalls.Add(balls[i].GetComponent<ProjectileBasketBall> ());
		}
		_PUCalls [slot]--;
		yield return null;
	}
}
