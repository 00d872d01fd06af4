/*
 * Registers with OneSignal, schedules three delayed reminder notifications for this device and
 * applies the bonuses a notification carries when the player opens it. Awake starts OneSignal and
 * requests the device IDs; the IDs callback stores the user ID and then schedules. Each reminder
 * is tracked by a PlayerPrefs key. The key is set to 1 when posting succeeds and back to 0 when
 * posting fails or that notification is opened. Only keys that are missing or 0 get scheduled, so
 * a reminder is sent again after it is used.
 */
using UnityEngine;
using OneSignalPush.MiniJSON;
using System.Collections.Generic;

public class PushNotificationController : MonoBehaviour {

	public static bool pushIsActive = false;
	/// <summary>
	/// Filled by IdsAvailable; ScheduleMessage targets only this player ID.
	/// </summary>
	private static string _USER_ID = "";

	void Awake() {
		OneSignal.Init("YOUR_ONESIGNAL_APP_ID","YOUR_GOOGLE_PROJECT_NUMBER", HandleNotification);
		OneSignal.GetIdsAvailable (IdsAvailable);
	}

	void IdsAvailable(string userId, string pushToken) {
		_USER_ID = userId;
		// Push counts as active when a non-empty push token is returned.
		pushIsActive = pushToken.Length > 0;
		SetNotifications ();
	}


	//Crier as notificações
	void SetNotifications() {
		Dictionary<string, string> data;
		// Scheduled only when the key is missing or 0: never posted, failed before, or reset by
		// opening that notification.
		if (!PlayerPrefs.HasKey ("metaDataLBVA_1DayReward") || PlayerPrefs.GetInt ("metaDataLBVA_1DayReward") == 0) {
			
			Dictionary<string, string> day1texts = new Dictionary<string, string>();
			day1texts.Add("en", LocalizationController.instance.Localize("notification_day1",null,"en"));
			// The pt entry uses the pt-BR localization; each language code maps to one text in the
			// notification contents.
			day1texts.Add("pt", LocalizationController.instance.Localize("notification_day1",null,"pt-BR"));
			day1texts.Add("es", LocalizationController.instance.Localize("notification_day1",null,"es"));
			day1texts.Add("fr", LocalizationController.instance.Localize("notification_day1",null,"fr"));
			data = new Dictionary<string, string>();
			data.Add ("bonus", "recoverEnergy");
			ScheduleMessage(day1texts, data, 24, "metaDataLBVA_1DayReward");
		}
		if (!PlayerPrefs.HasKey ("metaDataLBVA_7DayReward") || PlayerPrefs.GetInt ("metaDataLBVA_7DayReward") == 0) {
			Dictionary<string, string> day7texts = new Dictionary<string, string>();
			day7texts.Add("en", LocalizationController.instance.Localize("notification_day7",null,"en"));
			day7texts.Add("pt", LocalizationController.instance.Localize("notification_day7",null,"pt-BR"));
			day7texts.Add("es", LocalizationController.instance.Localize("notification_day7",null,"es"));
			day7texts.Add("fr", LocalizationController.instance.Localize("notification_day7",null,"fr"));
			data = new Dictionary<string, string>();
			data.Add ("bonus", "recoverEnergy");
			// 24*7 and 24*30 hours give delays of seven and thirty days from now.
			ScheduleMessage(day7texts, data, 24*7, "metaDataLBVA_7DayReward");
		}
		if (!PlayerPrefs.HasKey ("metaDataLBVA_30DayReward") || PlayerPrefs.GetInt ("metaDataLBVA_30DayReward") == 0) {
			Dictionary<string, string> day30texts = new Dictionary<string, string>();
			day30texts.Add("en", LocalizationController.instance.Localize("notification_day30",null,"en"));
			day30texts.Add("pt", LocalizationController.instance.Localize("notification_day30",null,"pt-BR"));
			day30texts.Add("es", LocalizationController.instance.Localize("notification_day30",null,"es"));
			day30texts.Add("fr", LocalizationController.instance.Localize("notification_day30",null,"fr"));
			data = new Dictionary<string, string>();
			data.Add ("bonus", "recoverEnergy");
			ScheduleMessage (day30texts, data, 24 * 30, "metaDataLBVA_30DayReward");
		}
	}

	// Gets called when the player opens the notification.
	private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive) {
		if (additionalData.ContainsKey ("bonus")) {
			Debug.Log ("player recebeu notificação: " + additionalData ["bonus"].ToString ());
		}
		// Resets the reminder's key to 0 so the next IDs callback schedules it again.
		if(additionalData.ContainsKey("metadataTrigger")){
			PlayerPrefs.SetInt (additionalData ["metadataTrigger"].ToString (), 0);
			PlayerPrefs.Save ();
		}
		if (additionalData.ContainsKey ("bonus")) {
			// recoverEnergy refills stamina to 100; every bonus granted here refreshes player info
			// and saves settings.
			if (additionalData ["bonus"].ToString () == "recoverEnergy") {
				GameSettings.stamina = 100;
				PlayerStatusScreen.UpdatePlayerInfo ();
				PersistenceController.instance.SaveGameSettings (false);
			}
			if (additionalData ["bonus"].ToString () == "powerup" && additionalData.ContainsKey ("powerupID")) {
				int powerupID = int.Parse (additionalData ["powerupID"].ToString ());
				// Quantity defaults to 1 when powerupQuantity is absent.
				int quantity = 1;
				if (additionalData.ContainsKey ("powerupQuantity")) {
					quantity = int.Parse (additionalData ["powerupQuantity"].ToString ());
				}
				GameSettings.buyedPowerUps [powerupID] += quantity;
				PlayerStatusScreen.UpdatePlayerInfo ();
				PersistenceController.instance.SaveGameSettings (false);
			}
			if (additionalData ["bonus"].ToString () == "megaball" && additionalData.ContainsKey ("megaballID")) {
				int megaballID = int.Parse (additionalData ["megaballID"].ToString ());
				// A mega ball already owned is not added again and nothing is saved.
				if (!GameSettings.buyedBalls.Contains (megaballID)) {
					GameSettings.buyedBalls.Add (megaballID);
					PlayerStatusScreen.UpdatePlayerInfo ();
					PersistenceController.instance.SaveGameSettings (false);
				}
			}
		}

	}

	internal void ScheduleMessage(Dictionary<string, string> translatedTexts, Dictionary<string, string> data, double hours, string metadataTriggerName) {
		// contents maps language codes to texts, include_player_ids targets this device's user ID
		// and send_after is now in UTC plus hours.
		var notification = new Dictionary<string, object>(); // Notification content
		notification["contents"] = translatedTexts;
		notification["include_player_ids"] = new List<string>() { _USER_ID };
		// Formatted with the invariant culture so the text doesn't depend on device locale; 24
		// hours from 10:00 UTC gives 10:00 the next day with GMT+0000.
		notification["send_after"] = System.DateTime.Now.ToUniversalTime().AddHours(hours).ToString("yyyy-MM-dd HH:mm:ss 'GMT+0000'", System.Globalization.CultureInfo.InvariantCulture);
		// Puts the key name into the payload so HandleNotification knows which key to reset; this
		// changes the caller's data dictionary.
		data["metadataTrigger"] = metadataTriggerName;
		notification["data"] = data;
		OneSignal.PostNotification(notification, (responseSuccess) => {
			Debug.Log("Notification posted successful! Delayed by about 30 secounds to give you time to press the home button to see a notification vs an in-app alert.\n" + Json.Serialize(responseSuccess));
			// Success marks the key 1 so later launches skip it; failure sets 0 so the next IDs
			// callback tries again.
			PlayerPrefs.SetInt (metadataTriggerName, 1);
			PlayerPrefs.Save();
		}, (responseFailure) => {
			Debug.Log("Notification failed to post:\n" + Json.Serialize(responseFailure));
			PlayerPrefs.SetInt (metadataTriggerName, 0);
			PlayerPrefs.Save();
		});
	}
}
