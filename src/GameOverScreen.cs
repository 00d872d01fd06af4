/*
 * Runs the end-of-level results screen. Start hides every element, then on defeat or victory plays
 * a jingle and saves level data; a win may grant a ball or power-up whose icon loads from an asset
 * bundle. It then fills in statistics, sends an analytics event and chains the animations:
 * feedback bar and coin counter, then statistic rows, then prize or advice. OnClickContinue
 * records the score and picks the next scene, possibly offering an ad first. GameSettings is the
 * shared state read and written throughout.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using System.Collections.Generic;
using System.Collections;
using AssetBundles;
using LitJson;

public class GameOverScreen : MonoBehaviour 
{
    public GameObject painel;
	public Image feedbackImg;
    public Text feedback;
    public GameObject reward;
    public Text advice;

	public Text throwsCount; // Arco lancamentos
    public Text hitThrowsCount; // Arco acertos
    public Text pointsCount; // Arco Pontos
    public Text maxCombosCount; // Arco Combo
    public Text statisticsTxt;

    public GameObject throwsCountGO; // Arco lancamentos
    public GameObject hitThrowsCountGO; // Arco acertos
    public GameObject pointsCountGO; // Arco Pontos
    public GameObject maxCombosCountGO; // Arco Combo

    public GameObject backgroundGroup;
	public GameObject backgroundPrize;
	public Image coinsImage;
    public Text coinsEarned;

	/// <summary>
	/// A low-stamina rewarded-video offer is made only when stamina is at or below this value and a
	/// video is available.
	/// </summary>
	public int minimumStaminaToOfferAd = 30;

	/// <summary>
	/// The ad interval in sessions starts here and drops by one per day since the first play, but
	/// never below minSessionToShowAd. For example, it is 4 on day 0, 3 on day 1 and 2 from day 2
	/// on.
	/// </summary>
	public int maxSessionToShowAd = 4;
	public int minSessionToShowAd = 2;

	/// <summary>
	/// Stamina added once the low-stamina rewarded video completes.
	/// </summary>
	public int staminaRecoveryWithAd = 15;

	/// <summary>
	/// Chance of a random power-up on a win when rewardPowerupID is -1.
	/// </summary>
	[Range(0f, 1f)]
	public float randomPremiumChance = 0.5f;

	/// <summary>
	/// Session coins must fall within this range, inclusive, for the double-coins video offer.
	/// </summary>
	[Range(0, 50)]
	public int minCoinsEarnedOnLevel = 5;
	[Range(0, 50)]
	public int maxCoinsEarnedOnLevel = 40;

	/// <summary>
	/// These chances are picked by coin tier. Above maxCurrencyToDouble uses the min chance,
	/// between medCurrencyToDouble and maxCurrencyToDouble uses the med chance, and at or below
	/// medCurrencyToDouble uses the max chance.
	/// </summary>
	[Range(0, 1)]
	public float minChanceToDoubleVideo = 0.1f;
	[Range(0, 1)]
	public float medChanceToDoubleVideo = 0.2f;
	[Range(0, 1)]
	public float maxChanceToDoubleVideo = 0.33f;

	public int maxCurrencyToDouble = 300;
	public int medCurrencyToDouble = 100;

    public GooglePlayServiceController gps;
    public HeyZapController heyZ;
    public FacebookController facebook;

	public Image imageVictory;
	public Image imageDefeat;

	/// <summary>
	/// Result of GameSettings.SaveLevelData. When true and a chapter final is set, continuing loads
	/// the story scene.
	/// </summary>
	bool _finishGameLevel				= false;

	/// <summary>
	/// Amount the coin counter counts up to, copied from sessionCurrency in Start.
	/// </summary>
	int _moneyValue						= 0;
	/// <summary>
	/// Layout size of the feedback bar, kept so the bar can collapse to zero and grow back to this
	/// width.
	/// </summary>
	Vector2 _feedbackBox;

	/// <summary>
	/// Every element is activated and then made invisible at once with zero-time fades, so the
	/// later fades start from alpha 0.
	/// </summary>
	IEnumerator Start () 
	{
        reward.SetActive(true);

        advice.gameObject.SetActive(true);
		feedbackImg.gameObject.SetActive(true);
        statisticsTxt.gameObject.SetActive(true);
		pointsCountGO.SetActive(true);
		throwsCountGO.SetActive(true);
		hitThrowsCountGO.SetActive(true);
		maxCombosCountGO.SetActive(true);

		statisticsTxt.CrossFadeAlpha(0, 0, true);
		advice.CrossFadeAlpha(0, 0, true);
		// With zero time, FadeStatistic sets every Image and Text under the group straight to
		// alpha 0.
		StartCoroutine(FadeStatistic(reward, 0f, 0f, 0));
		StartCoroutine(FadeStatistic(backgroundGroup, 0f, 0f, 0));

        StartCoroutine(FadeStatistic(pointsCountGO, 0f, 0f, 0));
        StartCoroutine(FadeStatistic(throwsCountGO, 0f, 0f, 0));
        StartCoroutine(FadeStatistic(hitThrowsCountGO, 0f, 0f, 0));
        StartCoroutine(FadeStatistic(maxCombosCountGO, 0f, 0f, 0));

		// The size is saved before the bar collapses to 0×0; AnimateFeedbackBar later restores the
		// height and tweens the width back up to the saved x.
		_feedbackBox	= feedbackImg.rectTransform.sizeDelta;
		feedbackImg.rectTransform.sizeDelta = new Vector2(0, 0);

        yield return new WaitForSeconds(0.05f);

        // The panel is shown only after this 0.05 s pause, once the hidden state is applied.
        painel.SetActive(true);

        // Game over - Victory or Defeat!
        if (GameSettings.finishGameStatus == GameSettings.GAME_STATUS_PLAYER_LOSE)
        {
            MusicController.instance.PlaySound("DefeatJingle");

            Destroy(imageVictory.gameObject);
            feedback.text = LocalizationController.instance.Localize("gameover_defeat");

            // SaveLevelData gets true on defeat and no argument on a win. Its result decides
            // whether continuing may go to the chapter final.
            _finishGameLevel = GameSettings.SaveLevelData(true);

            // With no reward on defeat, AnimatePrize takes its advice branch.
            Destroy(reward.gameObject);
        }
        else if (GameSettings.finishGameStatus == GameSettings.GAME_STATUS_PLAYER_WIN)
        {
            MusicController.instance.PlaySound("VictoryJingle");

            Destroy(imageDefeat.gameObject);
            feedback.text = LocalizationController.instance.Localize("gameover_victory");

			// Ball prize: given only when a reward ball is set and not already owned. The icon
			// comes from the balls bundle and the title is localized from the metadata entry at
			// index rewardBallID.
			if (GameSettings.rewardBallID != -1 && !GameSettings.buyedBalls.Contains(GameSettings.rewardBallID))
			{
				JsonData[] ballsData	= PersistenceController.instance.LoadMetaData("metaDataLBVA_Balls");

                string assetBundleName = "balls-bundle";
                string prizeBall = ballsData[GameSettings.rewardBallID]["iconName"].ToString();

                // Load asset from assetBundle.
                AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, prizeBall, typeof(Texture2D));
                // A null request skips only the icon; the title and ownership below are still set.
                if (request != null)
                {
                    yield return StartCoroutine(request);

                    Texture2D ballIcon = request.GetAsset<Texture2D>();

                    reward.GetComponentInChildren<Image>().sprite	= Sprite.Create(ballIcon, new Rect(0.0f, 0.0f, ballIcon.width, ballIcon.height), new Vector2(.5f,.5f));
                }
                reward.transform.FindChild("PremiumTitle").GetComponentInChildren<Text>().text			= LocalizationController.instance.Localize(ballsData[GameSettings.rewardBallID]["localizationNameID"].ToString());

				// Adding the ball to the owned list makes the Contains check above skip it on
				// later wins.
				GameSettings.buyedBalls.Add(GameSettings.rewardBallID);

				// When a prize is shown, the advice text is removed and AnimatePrize animates the
				// reward instead.
				Destroy(advice.gameObject);
			}
			else if ((GameSettings.rewardPowerupID == -1 && UnityEngine.Random.Range(0f, 1f) < randomPremiumChance) || 
				(GameSettings.rewardPowerupID != -2 && GameSettings.activateChallenges != null && 
				GameSettings.activateChallenges[GameSettings.currentQuest, GameSettings.currentLevel, GameSettings.currentChallenge] == LBVAValues.CHALLENGE_STATUS_ACTIVATED))
			{
				// Reached when rewardPowerupID is -1 and the random roll passes, or when
				// rewardPowerupID is not -2 and the current quest, level and challenge entry is
				// activated.
				JsonData[] powerUpsData	= PersistenceController.instance.LoadMetaData("metaDataLBVA_PowerUps");
                // A set ID of 0 or more picks that power-up; otherwise the integer Random.Range
                // excludes its upper bound, so any valid index of powerUpsData can come up.
                int rewardPowerUp = (GameSettings.rewardPowerupID > -1) ? GameSettings.rewardPowerupID : UnityEngine.Random.Range(0, powerUpsData.Length);

                string assetBundleName = "powerups-bundle";
                string prizePU = powerUpsData[rewardPowerUp]["iconNameShop"].ToString();

                // Load asset from assetBundle.
                AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, prizePU, typeof(Texture2D));
                if (request != null)
                {
                    yield return StartCoroutine(request);

                    Texture2D powerUpIcon = request.GetAsset<Texture2D>();

                    reward.GetComponentInChildren<Image>().sprite	= Sprite.Create(powerUpIcon, new Rect(0.0f, 0.0f, powerUpIcon.width, powerUpIcon.height), new Vector2(.5f,.5f));
                }
                reward.transform.FindChild("PremiumTitle").GetComponentInChildren<Text>().text			= LocalizationController.instance.Localize(powerUpsData[rewardPowerUp]["localizationNameID"].ToString());

				// Adds one to the owned count for that power-up index.
				GameSettings.buyedPowerUps[rewardPowerUp]++;
				
				Destroy(advice.gameObject);
			}
			else
			{
				// A win without a prize removes the reward panel and keeps the advice.
				Destroy(reward.gameObject);
			}

			_finishGameLevel			= GameSettings.SaveLevelData();
		}

		pointsCount.text 	= GameSettings.points.ToString();
        throwsCount.text 	= GameSettings.throws.ToString();
        hitThrowsCount.text = GameSettings.hitThrows.ToString();
        maxCombosCount.text	= GameSettings.maxCombos.ToString();
        // Coins show 0 here; AnimateCoinsCounter counts up from this value later.
        coinsEarned.text	= "0";

        //  ANALYTICS
        string customEvent								= "challengeSessionStatistics";
        // Sends one event per finished session. Both score and points carry GameSettings.points.
        Dictionary<string, object>  eventData	= new Dictionary<string, object>();
        eventData.Add("level",		GameSettings.currentLevel);
        eventData.Add("challenge",	GameSettings.currentChallenge);
        eventData.Add("winLevel",	GameSettings.finishGameStatus == GameSettings.GAME_STATUS_PLAYER_WIN);
        eventData.Add("score",		GameSettings.points);
        eventData.Add("coins",		GameSettings.sessionCurrency);
        eventData.Add("throws",		GameSettings.throws);
        eventData.Add("hitThrows",	GameSettings.hitThrows);
        eventData.Add("points",		GameSettings.points);
        eventData.Add("maxCombos",	GameSettings.maxCombos);
        Analytics.CustomEvent(customEvent, eventData);

		_moneyValue = GameSettings.sessionCurrency;

		yield return new WaitForSeconds(.3f);

        // After 0.3 s the background fades in over 0.4 s while scaling up from 80% to its own
        // size.
        StartCoroutine(FadeStatistic(backgroundGroup, 0.4f, 0f, 1f));

		iTween.ScaleFrom(backgroundGroup, iTween.Hash("time", .3f, "x", 0.8f, "y", 0.8f, "easeType", iTween.EaseType.easeOutCubic));
		AnimateGameOverScreen();
	}

	/// <summary>
	/// Grows the feedback bar over 1.2 s and starts the coin counter alongside it.
	/// </summary>
	public void AnimateGameOverScreen() 
	{
		// iTween calls AnimateFeedbackBar by name on this object with each tweened value, so that
		// method's name and float parameter must stay matched.
		iTween.ValueTo(feedbackImg.gameObject, iTween.Hash("time", 1.2f, "from", 0, "to", _feedbackBox.x, "easeType", iTween.EaseType.easeInOutQuart, "onupdate", "AnimateFeedbackBar", "onupdatetarget", gameObject));

		StartCoroutine(AnimateCoinsCounter());
	}

	public void AnimateFeedbackBar(float newVal) 
	{
		// Only the width follows the tween; the height stays at the saved layout value.
		feedbackImg.rectTransform.sizeDelta = new Vector2(newVal, _feedbackBox.y);
	}

	/// <summary>
	/// Waits 1 s, then counts from 0 to _moneyValue at one step per 0.02 s with a jingle each step.
	/// For example, 40 coins take 41 steps, about 0.82 s. The text and icon then pop, and the
	/// statistics animation starts.
	/// </summary>
	IEnumerator AnimateCoinsCounter() 
	{
		yield return new WaitForSeconds(1.0f);

		// Base scales are read before any change, so the pulses and pops return to them.
		float scaleCoinsTxt 	= coinsEarned.rectTransform.localScale.x;
		float scaleCoinsImg 	= coinsImage.rectTransform.localScale.x;
		float timeCounting		= 0.02f;

		// The bound is inclusive, so with _moneyValue 0 the loop still runs once and shows 0 with
		// one jingle.
		for (int i = 0; i <= _moneyValue; i ++) 
		{
			MusicController.instance.PlaySound("CoinJingle");
			coinsEarned.text 		= i.ToString();

			// Even counts show the icon 0.1 larger and odd counts show it at base size, giving one
			// flicker per coin.
			if( i % 2 == 0 )
			{
				coinsImage.rectTransform.localScale	= new Vector3(scaleCoinsImg + 0.1f , scaleCoinsImg + 0.1f);
			} 
			else
			{
				coinsImage.rectTransform.localScale	= new Vector3(scaleCoinsImg , scaleCoinsImg);
			}
			yield return new WaitForSeconds(timeCounting);
		}

		iTween.ScaleTo(coinsEarned.gameObject, iTween.Hash("time", .15f, "x", scaleCoinsTxt + 0.5f, "y", scaleCoinsTxt + 0.5f, "easeType", iTween.EaseType.easeOutCubic));
		// The shrink-back is delayed 0.15 s, the length of the grow tween, so the pop grows first
		// and then returns.
		iTween.ScaleTo(coinsEarned.gameObject, iTween.Hash("time", .15f, "delay", .15f, "x", scaleCoinsTxt, "y", scaleCoinsTxt, "easeType", iTween.EaseType.easeInCubic));

		iTween.ScaleTo(coinsImage.gameObject, iTween.Hash("time", .15f, "x", scaleCoinsImg + 0.2f, "y", scaleCoinsImg + 0.2f, "easeType", iTween.EaseType.easeOutCubic));
		iTween.ScaleTo(coinsImage.gameObject, iTween.Hash("time", .15f, "delay", .15f, "x", scaleCoinsImg, "y", scaleCoinsImg, "easeType", iTween.EaseType.easeInCubic));

		AnimateStatistics();
	}

	/// <summary>
	/// Slides each statistic row in from 50 units to the left and fades it up, staggered by 0.15 s:
	/// points at 0.15, throws 0.30, hit throws 0.45 and combos 0.60. The prize starts after 0.3 +
	/// 0.6 = 0.9 s, when the last row finishes.
	/// </summary>
	void AnimateStatistics() 
	{
		float animationTime	= 0.3f;
		float animationDelay	= 0.15f;

		iTween.MoveFrom(statisticsTxt.gameObject, iTween.Hash("time", animationTime, "delay", animationDelay, "x", (statisticsTxt.transform.position.x - 50), "easeType", iTween.EaseType.easeOutCubic));
		// The title slides with the first delay, but its fade starts at once.
		statisticsTxt.CrossFadeAlpha(1, animationTime, false);

        

        iTween.MoveFrom(pointsCountGO.gameObject, iTween.Hash("time", animationTime, "delay", animationDelay, "x", (pointsCountGO.transform.position.x - 50), "easeType", iTween.EaseType.easeOutCubic));
        StartCoroutine(FadeStatistic(pointsCountGO, animationTime, animationDelay, 1));

        iTween.MoveFrom(throwsCountGO.gameObject, iTween.Hash("time", animationTime, "delay", animationDelay * 2, "x", (throwsCountGO.transform.position.x - 50), "easeType", iTween.EaseType.easeOutCubic));
        StartCoroutine(FadeStatistic(throwsCountGO, animationTime, (animationDelay * 2), 1));

        iTween.MoveFrom(hitThrowsCountGO.gameObject, iTween.Hash("time", animationTime, "delay", animationDelay * 3, "x", (hitThrowsCountGO.transform.position.x - 50), "easeType", iTween.EaseType.easeOutCubic));
        StartCoroutine(FadeStatistic(hitThrowsCountGO, animationTime, (animationDelay * 3), 1));

        iTween.MoveFrom(maxCombosCountGO.gameObject, iTween.Hash("time", animationTime, "delay", animationDelay * 4, "x", (maxCombosCountGO.transform.position.x - 50), "easeType", iTween.EaseType.easeOutCubic));
        StartCoroutine(FadeStatistic(maxCombosCountGO, animationTime, (animationDelay * 4), 1));

		StartCoroutine(AnimatePrize(animationTime + (animationDelay * 4)));
	}

	/// <summary>
	/// On a win with the reward still present, scales the prize background to 1 in X, waits, then
	/// plays a sound and fades the reward in while popping it to 1.3 and back. On defeat or a
	/// prize-less win, only the advice fades in after the wait.
	/// </summary>
	IEnumerator AnimatePrize(float time) 
	{
		// A destroyed reward compares equal to null in Unity, so the check is false on defeat and
		// on a win without a prize.
		if ((GameSettings.finishGameStatus == GameSettings.GAME_STATUS_PLAYER_WIN) && (reward != null))
		{
			iTween.ScaleTo(backgroundPrize, iTween.Hash("time", .5f, "x", 1));

			yield return new WaitForSeconds(time);

			// Inicia Animacao de Resultado
			MusicController.instance.PlaySound("PlayerPoint");
			StartCoroutine(FadeStatistic(reward, 0.15f, 0f, 1.0f));
			iTween.ScaleTo(reward.gameObject, iTween.Hash("time", 0.2f, "x", 1.3f, "y", 1.3f, "easeType", iTween.EaseType.easeOutCubic));
			iTween.ScaleTo(reward.gameObject, iTween.Hash("time", 0.2f, "delay", 0.2f, "x", 1.0f, "y", 1.0f, "easeType", iTween.EaseType.easeInCubic));
		} 
		else 
		{
			yield return new WaitForSeconds(time);
			advice.CrossFadeAlpha(1, 0.6f, false);
		}
	}

	/// <summary>
	/// After the delay, fades every Image or Text on the object and its descendants to alpha over
	/// time. An object with both components gets only its Image faded.
	/// </summary>
	IEnumerator FadeStatistic(GameObject statistic, float time, float delay, float alpha)
	{
		yield return new WaitForSeconds(delay);

		// The result includes the object itself, and this overload skips inactive children.
		Transform[] allchildren	= statistic.transform.GetComponentsInChildren<Transform>();

		foreach (Transform child in allchildren) 
		{
			if (child.GetComponent<Image>() != null) 
			{
				Image img	= child.GetComponent<Image>();
				img.CrossFadeAlpha(alpha, time, false);
			} 
			else if (child.GetComponent<Text>() != null) 
			{
				Text texto	= child.GetComponent<Text>();
				texto.CrossFadeAlpha(alpha, time, false);
			}
		}
	}

    /// <summary>
    /// When logged in, shares the score with a localized title and description. Otherwise it logs
    /// in and calls itself again only if the login succeeds, so a failed login ends without
    /// sharing.
    /// </summary>
    public void ShareOnFacebook()
    {
        if( facebook.IsLoggedIn() )
        {
            facebook.FBShare("http://studio.example/game",
                            LocalizationController.instance.Localize("facebook_game_title", new string[]{GameSettings.points.ToString()}),
                            "Example Game Studio",
                            LocalizationController.instance.Localize("facebook_game_description"),
                            "https://lh3.googleusercontent.com/M2mVE4FC08IaclvTGHVd-7XC6XYMuv1AKyvyUQ-wpxOHc1l2jU4YMENZOuppWP3buw=w300-rw" );
        }
        else
        {
            facebook.FBLogin((b) => {
                if( b )
                    ShareOnFacebook();
                });
        }
    }

	/// <summary>
	/// Sends the highscore to the leaderboard when logged in, then calls gps.GPSRecordScore; the
	/// rest runs in its callback. The callback counts the session and takes exactly one route,
	/// tried in order: chapter-final story scene, intro scene for one challenge state, low-stamina
	/// video offer, interstitial ad, double-coins offer, or straight to gotoScene.
	/// </summary>
	public void OnClickContinue(string gotoScene) 
	{
        if( facebook.IsLoggedIn() )
        {
            facebook.FBSaveLeaderboard(GameSettings.highscore);
        }

        gps.GPSRecordScore(GameSettings.highscore, () => {
            
            GameSettings.gotoFirstLevelImmediatly       = false;
            GameSettings.sessionCount++;
            
            // Both dates must be in dd-MM-yyyy form, or ParseExact throws and no scene loads.
            DateTime today                          = DateTime.ParseExact(GameSettings.todayData, "dd-MM-yyyy", null);
            DateTime initialDay                        = DateTime.ParseExact(GameSettings.initialData, "dd-MM-yyyy", null);
            TimeSpan daysPlayed                           = today - initialDay;
            
            // For example, a first play 3 days ago gives 4 - 3 = 1, which is raised to the minimum
            // of 2.
            int sessionsToShowAd                                    = maxSessionToShowAd - daysPlayed.Days;
            sessionsToShowAd                                        = (sessionsToShowAd < minSessionToShowAd) ? minSessionToShowAd : sessionsToShowAd;
            
            // One roll per continue, used only by the double-coins branch.
            float random                                = UnityEngine.Random.Range(0f, 1f);
            
            if( _finishGameLevel && GameSettings.currentFinal != string.Empty )
            {   // Cena de final de capitulo
                // Settings are saved before every scene load in this method, so the session count
                // and any rewards persist.
                PersistenceController.instance.SaveGameSettings(false);
                GameSettings.showingLevelFinal = true;
                SceneManager.LoadScene("HQStory");
            }
            else if (GameSettings.lastPlayedChallenge == 3 && GameSettings.activateChallenges[0, 0, 3] == 1 && GameSettings.activateChallenges[0, 1, 0] == 3)
            {
                // Taken only for this exact state: last played challenge 3, entry [0,0,3] equal to
                // 1 and entry [0,1,0] equal to 3.
                PersistenceController.instance.SaveGameSettings(false);
                SceneManager.LoadScene("000Intro");
            }
            else if( GameSettings.stamina <= minimumStaminaToOfferAd && heyZ.RewardedVideoIsAvailable() )
            {
                // Get more stamina by rewarded video.
                AlertScreen.Alert	(this, LocalizationController.instance.Localize("gameover_lowstamina_ad_title"),
                                    LocalizationController.instance.Localize("gameover_lowstamina_ad_description", new string[]{staminaRecoveryWithAd.ToString()}), 
                                    AlertScreen.AlertType.OPTIONS,
                                    null,
                    () => {
                                        // Accepting plays the rewarded video. Its completion
                                        // callback shows a confirmation alert whose OK loads
                                        // gotoScene, then resets the ad session counter, adds the
                                        // stamina and saves before any click.
                                        heyZ.CallInterstitialRewardedVideo
                                        (
                                            () => {
                                                    AlertScreen.Alert	(this, LocalizationController.instance.Localize("gameover_lowstamina_ad_title"),
                                                                        LocalizationController.instance.Localize("gameover_lowstamina_ad_reward", new string[]{staminaRecoveryWithAd.ToString()}), 
                                                                        AlertScreen.AlertType.OK,
                                                                        () => { SceneManager.LoadScene(gotoScene); },
                                                                        null,null);

                                                    GameSettings.sessionCount = 0;

                                                    GameSettings.stamina     += staminaRecoveryWithAd;
                                                    PersistenceController.instance.SaveGameSettings(false);
                                                });
                                    },
                    () => {
                                        // Declining saves and moves on with no reward.
                                        PersistenceController.instance.SaveGameSettings(false);
                                        SceneManager.LoadScene(gotoScene);
                                });
            }
            else if( GameSettings.sessionCount >= sessionsToShowAd && !GameSettings.haveBuyedSomething && !GameSettings.haveWatchedSomething && heyZ.InterstatialVideoIsAvailable() )
            {
                // Shown only when sessionCount has reached the day-based threshold and the player
                // has neither bought nor watched anything. The scene loads right after the call,
                // and the counter restarts at 0.
                heyZ.CallInterstitialVideo();

                GameSettings.sessionCount = 0;
                PersistenceController.instance.SaveGameSettings(false);
                SceneManager.LoadScene(gotoScene);
            }
			else if( heyZ.RewardedVideoIsAvailable() && GameSettings.finishGameStatus == GameSettings.GAME_STATUS_PLAYER_WIN &&
					 (GameSettings.sessionCurrency >= minCoinsEarnedOnLevel && GameSettings.sessionCurrency <= maxCoinsEarnedOnLevel) &&
					 ( (GameSettings.sessionCurrency > maxCurrencyToDouble && random < minChanceToDoubleVideo) || 
					   (GameSettings.sessionCurrency > medCurrencyToDouble && GameSettings.sessionCurrency < maxCurrencyToDouble && random < medChanceToDoubleVideo) ||
					   (GameSettings.sessionCurrency <= medCurrencyToDouble && random < maxChanceToDoubleVideo)) )
			{
				 // Double coins on victory by watch a rewarded video.
				AlertScreen.Alert	(this, LocalizationController.instance.Localize("gameover_winner_ad_title"),
									LocalizationController.instance.Localize("gameover_winner_ad_description"), 
									AlertScreen.AlertType.OPTIONS,
									null,
					() => {
										// Offered only on a win when a video is available, session
										// coins are within the min–max range and the roll is under
										// the chance for that coin tier. For example, 20 coins is
										// at or below 100, so the offer appears when random <
										// 0.33.
										heyZ.CallInterstitialRewardedVideo
										(
											() => {
													// The session coins are already in currency, so they
													// are taken out and the doubled amount is added
													// back. With 20 coins, currency rises by 20 and
													// sessionCurrency becomes 40.
													GameSettings.currency -= GameSettings.sessionCurrency;
													// The pre-doubling amount is kept for the reward
													// message.
													int coinsBefore			= GameSettings.sessionCurrency;
													GameSettings.sessionCurrency *= 2;
													GameSettings.currency += GameSettings.sessionCurrency;
													PersistenceController.instance.SaveGameSettings(false);
													
													AlertScreen.Alert	(this, LocalizationController.instance.Localize("gameover_winner_ad_title"),
																		LocalizationController.instance.Localize("gameover_winner_ad_reward", new string[]{coinsBefore.ToString(), GameSettings.sessionCurrency.ToString()}), 
																		AlertScreen.AlertType.OK,
																		() => { SceneManager.LoadScene(gotoScene); },
																		null,null);

													GameSettings.sessionCount = 0;
												});
									},
					() => {
										PersistenceController.instance.SaveGameSettings(false);
										SceneManager.LoadScene(gotoScene);
								});
			}
            else
            {
                // Default route when no special case or ad applies.
                PersistenceController.instance.SaveGameSettings(false);
                SceneManager.LoadScene(gotoScene);
            }
        });
	}
}
