/*
 * Wraps the Facebook Unity SDK for the game. It initializes the SDK on Awake and pauses the game
 * clock while the SDK covers the game. It also runs login, feed share, app invite, app request,
 * score and leaderboard calls. Login has two steps: a successful read-permission login in
 * AuthCallback at once requests publish permission. Each step reports to the callback stored by
 * its entry method, so a new call replaces one still pending. The friends leaderboard reads
 * /app/scores and builds ranking entries in a coroutine, fetching each player's picture before
 * moving to the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using System;
using Facebook.MiniJSON;
using UnityEngine.UI;

public class FacebookController: MonoBehaviour{

	/// <summary>
	/// Set by FBLogin and invoked only from AuthCallback after a successful login; on an error or a
	/// failed login it is never called.
	/// </summary>
	private Action<bool> _onLoginCallback;
	/// <summary>
	/// Set by FBPublishLogin and invoked only from AuthPublishCallback, under the same success rule
	/// as the login callback.
	/// </summary>
	private Action<bool> _onPublishLoginCallback;

	static FacebookDelegate<IGraphResult> qu;

	string page_id = "YOUR_FACEBOOK_PAGE_ID";

	/// <summary>
	/// SetInit runs when initialization finishes; OnHideUnity runs whenever the SDK shows or hides
	/// its own UI over the game.
	/// </summary>
	void Awake () {
		FB.Init(SetInit, OnHideUnity);
	}

	/// <summary>
	/// Logs an app activation only when a session already exists at startup.
	/// </summary>
	void SetInit(){
		if (FB.IsLoggedIn) {
			Debug.Log("FB Logged In");
			FB.ActivateApp ();
		} else {
			Debug.Log("FB Not logged In");
		}
	}
	
	/// <summary>
	/// Stops game time while the SDK UI hides the game and restores normal speed, logging an
	/// activation, once the game is visible again.
	/// </summary>
	void OnHideUnity(bool isGameShow){
		if (!isGameShow) {
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
			FB.ActivateApp();
		}
	}

	/// <summary>
	/// Asks for profile, friends and email read permissions; the outcome arrives in AuthCallback.
	/// </summary>
	public void FBLogin(Action<bool> cb = null){
		_onLoginCallback = cb;

		List<string> permissions = new List<string> ();
		permissions.Add ("public_profile");
		permissions.Add ("user_friends");
		permissions.Add ("email");

		
		Debug.Log ("Logando...");
		FB.LogInWithReadPermissions (permissions, AuthCallback); 
	}

		public void FBPublishLogin(Action<bool> cb = null){
		_onPublishLoginCallback = cb;

		List<string> permissions = new List<string> ();
		permissions.Add ("publish_actions");

		FB.LogInWithPublishPermissions (permissions, AuthPublishCallback); 
	}

	/// <summary>
	/// On success this starts the publish-permission login before notifying the caller. The login
	/// callback therefore fires while that second request is still pending, and it receives true
	/// because both checks already passed.
	/// </summary>
	internal void AuthCallback (IResult result) {

		if (result.Error != null) {
			Debug.Log (result.Error);
		} else {
			if (FB.IsLoggedIn) {
				Debug.Log ("FB Logged In");
				FBPublishLogin();
				
				if(_onLoginCallback != null) {
					_onLoginCallback.Invoke(result.Error == null && 
					                        FB.IsLoggedIn);
				}
			} 
			else {
				Debug.Log ("FB Not Logged In");
			}	
		}
	}

	internal void AuthPublishCallback (IResult result) {

		if (result.Error != null) {
			Debug.Log (result.Error);
		} else {
			if (FB.IsLoggedIn) {
				Debug.Log ("FB PUBLISH Logged In");
				if(_onPublishLoginCallback != null) {
					_onPublishLoginCallback.Invoke(result.Error == null && 
					                        FB.IsLoggedIn);
				}
			} 
			else {
				Debug.Log ("FB Not Logged In");
			}	
		}
	}

	/// <summary>
	/// Logs the logged-in state right after the logout call.
	/// </summary>
	public void FBLogout(){
		if (FB.IsLoggedIn) {
			FB.LogOut();
		}

		Debug.Log ("Logado? " + FB.IsLoggedIn);
	}

	public void FBLike() {
		// Opens the page through the app's deep link only off iPhone and macOS and when the
		// package check finds the Facebook app; otherwise it opens the page in the browser.
		if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXPlayer && checkPackageAppIsPresent("com.facebook.katana")) {
			Application.OpenURL("fb://page/" + page_id);
		} else {
			Application.OpenURL("https://www.facebook.com/" + page_id);
		}
	}

	/// <summary>
	/// Reads the installed package list through the Android PackageManager via JNI and compares
	/// each packageName with the requested one, returning true on the first match and false if none
	/// matches.
	/// </summary>
	private bool checkPackageAppIsPresent(string package) {
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject installedPackages = packageManager.Call<AndroidJavaObject>("getInstalledPackages", new object[]{0});
		int size = installedPackages.Call<int>("size");

		for (int i = 0; i < size; i++) {
			AndroidJavaObject packageInfo = installedPackages.Call<AndroidJavaObject>("get", new object[]{i});
			string packageName = packageInfo.Get<string>("packageName");
			if (packageName.CompareTo(package) == 0) {
				return true;
			}
		}
		return false;
	}

	public void FBGetFriendsLeaderboard(Action<List<RankingDataModel>, bool> cb){
		FB.API("/app/scores", HttpMethod.GET, result => {
			StartCoroutine(FBFillInformation(result, cb));
		});
	}

	/// <summary>
	/// Turns the scores response into ranking entries in response order, with ranks starting at 1.
	/// The callback gets (null, true) on a request error and (list, false) when done. Pictures load
	/// one by one, so three players mean three picture requests in sequence before the callback.
	/// </summary>
	IEnumerator FBFillInformation(IGraphResult result, Action<List<RankingDataModel>, bool> callback){
		bool loadedImage = false;

		if(result.Error != null) {
			callback (null, true);
			yield break;
		}

		List<object> data = result.ResultDictionary ["data"] as List<object>;
		List<RankingDataModel> ranking = new List<RankingDataModel> ();

		for (int i = 0; i < data.Count; i++) {
			Dictionary<string, object> dataDict = (Dictionary<string, object>)data [i];

			RankingDataModel rank = new RankingDataModel ();
			rank.rank = i + 1;
			rank.id = (string)((Dictionary<string, object>)dataDict ["user"]) ["id"];
			rank.name = (string)((Dictionary<string, object>)dataDict ["user"]) ["name"];
			rank.points = (long)dataDict ["score"];
			ranking.Add (rank);
			// Reset for each entry so the WaitUntil below waits for this entry's picture instead
			// of passing on the previous entry's flag.
			loadedImage = false;


			FB.API ("/" + rank.id + "/picture?type=square&height=96&width=96", HttpMethod.GET, res => {
				// A failed picture still sets the flag so the loop goes on; that entry keeps no
				// image.
				if(res.Error != null) {
					loadedImage = true;
					return;
				}
				rank.image = res.Texture;
				loadedImage = true;
			});
			yield return new WaitUntil(() => loadedImage == true);
		}

		callback (ranking, false);
	}

	/// <summary>
	/// Posts the score as a string form parameter; the result is only logged, so callers never
	/// learn whether it was saved.
	/// </summary>
	internal void FBSaveLeaderboard (int points){

		Dictionary<string, string> postParams = new Dictionary<string, string>(); 
		postParams.Add("score", points + "");
		
		FB.API("/me/scores/", HttpMethod.POST, result => {
			Debug.Log(result.ToString());
		}, postParams);
	}

	public void FBShare(string linksite, string title, string caption, string description, string linkpicture){
		FB.FeedShare(string.Empty, new System.Uri(linksite), title, caption
			, description, new System.Uri(linkpicture), string.Empty, ShareCallback);
	}

	/// <summary>
	/// The callback gets false on cancel or error and true when a raw result is present; when none
	/// of these holds, it is not called.
	/// </summary>
	public void FBInvite(string app_link, string img_link, Action<bool> callback) {
		FB.Mobile.AppInvite(new Uri(app_link), new Uri(img_link), result=> {
			if (result.Cancelled)
			{
				Debug.Log ("convite cancelado");
				callback(false);
			} else if (!String.IsNullOrEmpty(result.Error)) {
				Debug.Log ("Erro ao convidar");
				callback(false);
			} else if (!String.IsNullOrEmpty(result.RawResult)) {
				Debug.Log ("Convidado com Sucesso");
				callback(true);
			}
		});	
	}
	
	public void FBShareWithUsers(){
		
		string message = "Você pode vencer meu score de mais de 8 mil?";
		
		List<object> filters = new List<object>{"app_users"};
		
		// Sends a request only to people who already use the app; ShareWithUsersCallback only logs
		// the outcome.
		FB.AppRequest(message, null, filters, null, null, null, null, ShareWithUsersCallback);
	}
	
	void ShareWithUsersCallback(IAppRequestResult result){
		if (result.Cancelled)
		{
			Debug.Log ("desafio cancelado");
		} else if (!String.IsNullOrEmpty(result.Error)) {
			Debug.Log ("Erro ao desafiar");
		} else if (!String.IsNullOrEmpty(result.RawResult)) {
			Debug.Log ("Desafio Enviado com Sucesso");
		}
	}
	
	void ShareCallback (IResult result) {
		if (result.Cancelled)
		{
			Debug.Log("compartilhamento cancelado");
		} else if (!String.IsNullOrEmpty(result.Error)) {
			Debug.Log("Erro ao compartilhar");
		} else if (!String.IsNullOrEmpty(result.RawResult)) {
			Debug.Log("Compartilhado com Sucesso");
		}
	}
	
	void DisplayProfilePic(IGraphResult result) {
		if (result.Texture != null) {
			Debug.Log ("Nome da Textura do Profile: " + result.Texture.name);
		}
	}
	
	void DisplayUserName(IResult result) {
		if (result.Error == null) {
			Debug.Log("Nome do usuário: " + result.ResultDictionary["first_name"]);
		} else {
			Debug.Log(result.Error);
		}
	}

	public bool IsLoggedIn() {
		return FB.IsLoggedIn;
	}
} 
