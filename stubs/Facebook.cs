// A plain stand-in for the Facebook SDK (Facebook.Unity): login signs in a local user, the graph API
// keeps the scores posted to "/me/scores/" and answers "/app/scores" with them, pictures are blank,
// and sharing, requests and invites answer with a result that is not cancelled. No network is used.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }
    public interface IShareResult : IResult { }
    public interface IAppRequestResult : IResult { }
    public interface IAppInviteResult : IResult { }

    internal class Result : ILoginResult, IGraphResult, IShareResult, IAppRequestResult, IAppInviteResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public Texture2D Texture { get; set; }
        public override string ToString() { return RawResult; }
    }

    public static class FB
    {
        /// <summary>The local user's id and name.</summary>
        public const string UserId = "10000", UserName = "Local Player";

        static readonly Dictionary<string, long> _scores = new Dictionary<string, long>();

        /// <summary>What was shared, requested and invited, in order.</summary>
        public static readonly List<string> posts = new List<string>();

        public static bool IsLoggedIn { get; private set; }

        static FB() { Engine.resetting += () => { IsLoggedIn = false; _scores.Clear(); posts.Clear(); }; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            // The callback runs at once and onHideUnity is never called here; the SDK calls back
            // only after its own initialization finishes, and calls onHideUnity when its dialogs
            // cover the game.
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// An empty body here, whereas the SDK logs an app activation event for its analytics.
        /// </summary>
        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // No dialog shows and the permissions are ignored, so login always succeeds; with the
            // SDK the user is asked and may cancel or decline.
            IsLoggedIn = true;
            callback?.Invoke(new Result { RawResult = "{\"user_id\":\"" + UserId + "\"}" });
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogInWithReadPermissions(permissions, callback);
        }

        public static void LogOut() { IsLoggedIn = false; }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
        {
            var result = new Result { RawResult = "{}" };
            if (!IsLoggedIn) result.Error = "not logged in";
            else if (query.StartsWith("/me/scores") && method == HttpMethod.POST)
            {
                long score = long.Parse(formData["score"]);
                _scores[UserId] = score;
                result.RawResult = "{\"success\":true}";
            }
            else if (query.StartsWith("/app/scores"))
            {
                result.ResultDictionary["data"] = _scores.OrderByDescending(s => s.Value).Select(s => (object)new Dictionary<string, object>
                {
                    { "score", s.Value },
                    { "user", new Dictionary<string, object> { { "id", s.Key }, { "name", UserName } } }
                }).ToList();
            }
            else if (query.Contains("/picture")) result.Texture = new Texture2D(96, 96) { name = "picture" };
            callback?.Invoke(result);
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            posts.Add("share: " + linkName);
            callback?.Invoke(new Result { RawResult = "{\"id\":\"post\"}" });
        }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            posts.Add("request: " + message);
            callback?.Invoke(new Result { RawResult = "{\"request\":\"1\"}" });
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                posts.Add("invite: " + appLinkUrl);
                callback?.Invoke(new Result { RawResult = "{\"didComplete\":true}" });
            }
        }
    }
}
