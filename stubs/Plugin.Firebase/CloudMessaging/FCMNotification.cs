// Stand-in for Plugin.Firebase's FCMNotification and its event args: a push message is its data
// payload (the app reads "pushId" and "pushType").
namespace Plugin.Firebase.CloudMessaging;

public sealed class FCMNotification
{
    public FCMNotification(IDictionary<string, string>? data = null)
    {
        Data = data ?? new Dictionary<string, string>();
    }

    public IDictionary<string, string> Data { get; }
}

public sealed class FCMNotificationReceivedEventArgs : EventArgs
{
    public FCMNotificationReceivedEventArgs(FCMNotification notification) => Notification = notification;

    public FCMNotification Notification { get; }
}

public sealed class FCMNotificationTappedEventArgs : EventArgs
{
    public FCMNotificationTappedEventArgs(FCMNotification notification) => Notification = notification;

    public FCMNotification Notification { get; }
}

public sealed class FCMTokenChangedEventArgs : EventArgs
{
    public FCMTokenChangedEventArgs(string token) => Token = token;

    public string Token { get; }
}
