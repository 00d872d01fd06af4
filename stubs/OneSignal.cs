// A plain stand-in for the OneSignal push SDK and its MiniJSON writer: notifications that are posted
// are kept and answered with success, and the engine's part can open a notification, which calls the
// handler with its data. No push service is reached.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);
    public delegate void IdsAvailable(string playerID, string pushToken);
    public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);
    public delegate void OnPostNotificationFailure(Dictionary<string, object> response);

    static NotificationReceived _handler;

    /// <summary>Whether the device takes pushes.</summary>
    public static bool subscribed { get; private set; } = true;

    /// <summary>The notifications posted, in order.</summary>
    public static readonly List<Dictionary<string, object>> notifications = new List<Dictionary<string, object>>();

    static OneSignal() { Engine.resetting += () => { _handler = null; subscribed = true; notifications.Clear(); }; }

    public static void Init(string appId, string googleProjectNumber, NotificationReceived handler) { _handler = handler; }

    public static void GetIdsAvailable(IdsAvailable callback)
    {
        callback("local-user", subscribed ? "local-push-token" : "");
    }

    public static void SetSubscription(bool enable) { subscribed = enable; }

    public static void PostNotification(Dictionary<string, object> notification, OnPostNotificationSuccess onSuccess, OnPostNotificationFailure onFailure)
    {
        notifications.Add(notification);
        onSuccess?.Invoke(new Dictionary<string, object> { { "id", "notification-" + notifications.Count } });
    }

    /// <summary>The engine's part: the player opens a notification with this data.</summary>
    public static void Open(string message, Dictionary<string, object> data)
    {
        _handler?.Invoke(message, data, false);
    }

    /// <summary>The engine's part: the player opens a kept notification.</summary>
    public static void Open(int index)
    {
        var data = (notifications[index]["data"] as IDictionary<string, string>).ToDictionary(p => p.Key, p => (object)p.Value);
        Open("", data);
    }
}

namespace OneSignalPush.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj) { return LitJson.JsonMapper.ToJson(obj); }
    }
}
