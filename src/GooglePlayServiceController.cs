/*
 * Connects the game to Google Play Games through Unity's Social API: sign-in, showing the
 * leaderboard and achievements, reporting scores and achievement progress, and loading a ranking
 * list. Start configures and activates the Play Games platform. Later calls cast Social.Active to
 * PlayGamesPlatform, so they depend on that activation. Loading a ranking runs in stages:
 * GPSLoadLeaderboard stores the caller's callback in a field and requests scores.
 * TreatRankingDataAndroid turns them into RankingDataModel entries and asks for the players'
 * profiles. WaitPics then waits for avatars before handing the list to that stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

public class GooglePlayServiceController : MonoBehaviour
{
    /// <summary>
    /// One leaderboard ID serves reporting, showing and loading, so all of them work on the same
    /// board.
    /// </summary>
    private const string leaderboards = "LEADERBOARD_ID_PLACEHOLDER";
    private const string achievementBool = "ACHIEVEMENT_PLAYED_ID_PLACEHOLDER";

    private const string achievementIncremental = "ACHIEVEMENT_BALLS_ID_PLACEHOLDER";

    /// <summary>
    /// Shared between stages of one load: set by GPSLoadLeaderboard, then called with (null, true)
    /// on invalid data or with (list, false) from WaitPics, so the second argument means "error".
    /// </summary>
    private Action<List<RankingDataModel>, bool> leaderboardCallback;
    // Start is called before the first frame update
    void Start()
    {
        // Configuration and activation are skipped when a user is already signed in. Activate
        // makes Play Games the Social.Active platform that the casts elsewhere in this class rely
        // on.
        if (!Social.localUser.authenticated)
        {
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = false;
            PlayGamesPlatform.Activate();
        }
    }
    /// <summary>
    /// The callback gets true at once, with no analytics event, when already signed in. Otherwise
    /// it gets the platform's result, and every attempt, failed or not, also records an analytics
    /// event.
    /// </summary>
    public void GPSSignIn(Action<bool> callback = null)
    {
        if (!Social.localUser.authenticated)
        {
            Debug.Log("GPS Authenticating...");
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Debug.Log("Welcome " + Social.localUser.userName);
                }
                else
                {
                    Debug.Log("GPS Authentication failed.");
                }

                // The caller's callback runs before the analytics event is sent.
                if (callback != null)
                    callback(success);

                var eventName = "initialPlayerAuthentication";
                var eventData = new Dictionary<string, object>()
			{
				{ "isAuthenticated", success }
			};
                Analytics.CustomEvent(eventName, eventData);
            });

        }
        else
        {
            if (callback != null)
                callback(true);
        }

    }

    public void GPSSignOut()
    {
        Debug.Log("GPS Signing out.");
        ((PlayGamesPlatform)Social.Active).SignOut();
    }

    /// <summary>
    /// The analytics event is sent before the sign-in check, so it is counted even when sign-in
    /// then fails and nothing is shown.
    /// </summary>
    public void GPSShowLeaderboard()
    {
        Debug.Log("Showing GPS leaderboard...");
        var eventName = "showLeaderboards";
        var eventData = new Dictionary<string, object>()
	{
		{ "whereSceneWasLoaded", SceneManager.GetActiveScene().name }
	};
        Analytics.CustomEvent(eventName, eventData);
        if (!Social.localUser.authenticated)
        {
            // On failed sign-in the leaderboard is simply not shown and the caller gets no error.
            GPSSignIn((success) =>
            {
                if (!success)
                {
                    return;
                }
                ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboards, LeaderboardTimeSpan.Weekly, null);
            });
        }
        else
        {
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboards, LeaderboardTimeSpan.Weekly, null);
        }
    }

    public void GPSShowAchievements()
    {
        Debug.Log("Showing GPS achievements...");
        Social.ShowAchievementsUI();
    }

    /// <summary>
    /// The callback is invoked whether or not the report succeeded, without a null check, so
    /// callers must pass one.
    /// </summary>
    public void GPSRecordScore(long score, Action callback)
    {
        Social.ReportScore(score, leaderboards, (bool success) =>
        {
            if (success)
            {
                Debug.Log("GPS pontos salvos");
            }
            else
            {
                Debug.Log("GPS erro ao salvar pontos");
            }
            
            callback();
        });
    }

    public void GPSTriggerAchievement()
    {
        Debug.Log("GPS Salvando achievement bool...");
        // Reporting 100 percent progress fully unlocks this achievement in one call.
        Social.ReportProgress(achievementBool, 100.0, GPSOnTriggerAchievementSaved);
    }

    private void GPSOnTriggerAchievementSaved(bool success)
    {
        if (success)
        {
            Debug.Log("GPS Achievement bool salvo");
        }
        else
        {
            Debug.Log("GPS erro ao salvar achievement bool");
        }
    }

    public void GPSIncrementalAchievement()
    {
        Debug.Log("GPS Salvando achievement incremento...");
        ((PlayGamesPlatform)Social.Active).IncrementAchievement(achievementIncremental, 5, GPSOnIncrementalAchievementSaved);
    }

    private void GPSOnIncrementalAchievementSaved(bool success)
    {
        if (success)
        {
            Debug.Log("GPS Achievement incremento salvo");
        }
        else
        {
            Debug.Log("GPS erro ao salvar achievement incremento");
        }
    }


    /// <summary>
    /// Values 0 and 1 pick Daily and Weekly; 2 and any other value stay AllTime. For example,
    /// leaderboardType 7 hits the default branch and loads all-time scores. Up to 100 top public
    /// scores are requested.
    /// </summary>
    public void GPSLoadLeaderboard(int leaderboardType, Action<List<RankingDataModel>, bool> cb)
    {
        leaderboardCallback = cb;
        LeaderboardTimeSpan period = LeaderboardTimeSpan.AllTime;
        switch (leaderboardType)
        {
            case 0:
                period = LeaderboardTimeSpan.Daily;
                break;
            case 1:
                period = LeaderboardTimeSpan.Weekly;
                break;
            case 2:
                period = LeaderboardTimeSpan.AllTime;
                break;
            default:
                break;
        }

        ((PlayGamesPlatform)Social.Active).LoadScores(
            leaderboards,
            LeaderboardStart.TopScores,
            100,
            LeaderboardCollection.Public,
            period,
            TreatRankingDataAndroid);
        // This is logged as soon as the request is issued, before any scores arrive.
        Debug.Log("autenticated and ok");
    }


    /// <summary>
    /// Builds one entry per returned score in the order the platform returned them. It then loads
    /// the profiles for those user IDs and copies the name and image of profile i onto entry i. An
    /// invalid result ends the load at once through the stored callback with (null, true).
    /// </summary>
    internal void TreatRankingDataAndroid(LeaderboardScoreData data)
    {
        List<RankingDataModel> rank = new List<RankingDataModel>();
        string[] usersID = new string[data.Scores.Length];
        if (!data.Valid)
        {
            leaderboardCallback(null, true);
            return;
        }
        for (int i = 0; i < data.Scores.Length; i++)
        {
            IScore score = data.Scores[i];
            usersID[i] = score.userID;
            RankingDataModel rankingData = new RankingDataModel();
            rankingData.rank = score.rank;
            rankingData.id = score.userID;
            rankingData.points = score.value;
            // With no player score in the data, no entry is marked as the player's own.
            rankingData.me = data.PlayerScore != null && score.userID == data.PlayerScore.userID;
            rank.Add(rankingData);
        }
        Social.LoadUsers(usersID, (profiles) =>
        {
            for (int i = 0; i < rank.Count; i++)
            {
                rank[i].name = profiles[i].userName;
                rank[i].image = profiles[i].image;
            }
            // Avatar images may still be downloading at this point, so the list is passed on to be
            // polled instead of returned now.
            StartCoroutine(WaitPics(rank, profiles));
        });

    }



    /// <summary>
    /// Same conversion as the Android path but from an ILeaderboard and its localUserScore, with no
    /// validity check before reading the scores.
    /// </summary>
    internal void TreatRankingDataIOS(ILeaderboard data)
    {
        List<RankingDataModel> rank = new List<RankingDataModel>();
        string[] usersID = new string[data.scores.Length];
        for (int i = 0; i < data.scores.Length; i++)
        {
            IScore score = data.scores[i];
            usersID[i] = score.userID;
            RankingDataModel rankingData = new RankingDataModel();
            rankingData.rank = score.rank;
            rankingData.id = score.userID;
            rankingData.points = score.value;
            rankingData.me = data.localUserScore != null && score.userID == data.localUserScore.userID;
            rank.Add(rankingData);
        }
        Social.LoadUsers(usersID, (profiles) =>
        {
            for (int i = 0; i < rank.Count; i++)
            {
                rank[i].name = profiles[i].userName;
                rank[i].image = profiles[i].image;
            }
            StartCoroutine(WaitPics(rank, profiles));
        });
    }


    /// <summary>
    /// Once per frame, copies every profile's current image into the matching entry and counts
    /// those still missing. It finishes when none are missing or the deadline passes, then delivers
    /// the list with error false. Unscaled time keeps the deadline running even when Time.timeScale
    /// is zero. Example: with three profiles, one of which never gets an image, the list arrives
    /// after about five seconds with that entry's image still null.
    /// </summary>
    private IEnumerator WaitPics(List<RankingDataModel> data, IUserProfile[] profiles)
    {
        int i = 0;
        // A player with no avatar never gets an image, so the pictures are waited for a few seconds at most.
        float giveUpAt = Time.unscaledTime + 5f;
        yield return new WaitUntil(() =>
        {
            int count = 0;
            for (i = 0; i < profiles.Length; i++)
            {
                data[i].image = profiles[i].image;
                if (profiles[i].image == null)
                    count++;
            }
            return count == 0 || Time.unscaledTime >= giveUpAt;
        });

        leaderboardCallback(data, false);
    }
}
