// A plain stand-in for Unity's Social API (UnityEngine.SocialPlatforms) and Google Play Games
// (GooglePlayGames): signing in signs in a local player, scores keep each player's best per leaderboard
// and are read back from what was kept, achievement progress is kept, and the UI calls only log.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope { Today = 0, Week = 1, AllTime = 2 }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        long value { get; }
        string userID { get; }
        int rank { get; }
    }

    public interface ILeaderboard
    {
        IScore[] scores { get; }
        IScore localUserScore { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        void ShowAchievementsUI();
    }

    internal class LocalUser : ILocalUser
    {
        public string userName { get; set; } = "";
        public string id { get; set; } = "0";
        public Texture2D image { get; set; }
        public bool authenticated { get; set; }

        public void Authenticate(Action<bool> callback)
        {
            // Unity's sign-in can fail or wait on the player; this one always succeeds at once
            // with the fixed local player, before the callback runs.
            authenticated = true;
            userName = Social.PlayerName;
            id = Social.PlayerId;
            image = new Texture2D(64, 64) { name = "player" };
            callback?.Invoke(true);
        }
    }

    internal class Score : IScore
    {
        public long value { get; set; }
        public string userID { get; set; }
        public int rank { get; set; }
    }

    /// <summary>The platform that is active before any other: it keeps scores and progress locally.</summary>
    public class LocalPlatform : ISocialPlatform
    {
        internal readonly LocalUser user = new LocalUser();
        internal readonly Dictionary<string, Dictionary<string, long>> scores = new Dictionary<string, Dictionary<string, long>>();

        /// <summary>Achievement progress kept, by id.</summary>
        public readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public ILocalUser localUser { get { return user; } }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated) { callback?.Invoke(false); return; }
            if (!scores.TryGetValue(board, out var kept)) scores[board] = kept = new Dictionary<string, long>();
            if (!kept.TryGetValue(user.id, out long best) || score > best) kept[user.id] = score;
            callback?.Invoke(true);
        }

        public void ReportProgress(string achievementID, double value, Action<bool> callback)
        {
            if (!user.authenticated) { callback?.Invoke(false); return; }
            progress.TryGetValue(achievementID, out double before);
            progress[achievementID] = Math.Max(before, value);
            callback?.Invoke(true);
        }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            // Unity fetches the real profiles; this stub makes one profile per id, named after the
            // id unless it is the local user's.
            callback(userIDs.Select(id => (IUserProfile)new LocalUser
            {
                id = id,
                userName = id == user.id ? user.userName : id,
                image = new Texture2D(64, 64) { name = id }
            }).ToArray());
        }

        public void ShowAchievementsUI() { Debug.Log("Social: achievements UI"); }

        internal IScore[] Scores(string board)
        {
            if (!scores.TryGetValue(board, out var kept)) return new IScore[0];
            return kept.OrderByDescending(s => s.Value)
                .Select((s, i) => (IScore)new Score { userID = s.Key, value = s.Value, rank = i + 1 }).ToArray();
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>The local player that signing in gives.</summary>
        public const string PlayerName = "Local Player", PlayerId = "player-1";

        public static ISocialPlatform Active = new LocalPlatform();

        static Social() { Engine.resetting += () => Active = new LocalPlatform(); }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { Active.LoadUsers(userIDs, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan { Daily = 1, Weekly = 2, AllTime = 3 }
    public enum LeaderboardStart { TopScores = 1 }
    public enum LeaderboardCollection { Public = 1 }
    public enum UIStatus { Valid = 1 }

    public class LeaderboardScoreData
    {
        public bool Valid { get; internal set; }
        public IScore[] Scores { get; internal set; }
        public IScore PlayerScore { get; internal set; }
    }

    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames() { return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    using UnityEngine;

    public class PlayGamesPlatform : LocalPlatform
    {
        public static bool DebugLogEnabled;
        static PlayGamesPlatform _instance;

        static PlayGamesPlatform() { Engine.resetting += () => _instance = null; }

        public static PlayGamesPlatform Instance { get { return _instance ?? (_instance = new PlayGamesPlatform()); } }

        /// <summary>
        /// Google Play Games keeps the configuration for its client; this stub ignores it.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>
        /// Unlike Google Play Games, signing out here only clears authenticated and keeps the
        /// player's name and id.
        /// </summary>
        public void SignOut() { user.authenticated = false; }

        public void ShowLeaderboardUI(string leaderboardId, LeaderboardTimeSpan span, Action<UIStatus> callback)
        {
            Debug.Log("Google Play Games: leaderboard UI " + leaderboardId + " " + span);
            callback?.Invoke(UIStatus.Valid);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            if (!user.authenticated) { callback?.Invoke(false); return; }
            progress.TryGetValue(achievementID, out double before);
            progress[achievementID] = before + steps;
            callback?.Invoke(true);
        }

        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            // Google Play Games filters by start, collection and time span; this stub ignores them
            // and ranks every kept best score, so only rowCount narrows the result.
            IScore[] all = Scores(leaderboardId);
            callback(new LeaderboardScoreData
            {
                Valid = user.authenticated,
                Scores = all.Take(rowCount).ToArray(),
                PlayerScore = all.FirstOrDefault(s => s.userID == user.id) ?? new Score { userID = user.id }
            });
        }
    }
}
