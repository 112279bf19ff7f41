// Stand-in for Plugin.Firebase's IFirebaseCloudMessaging: the events and token the app uses, plus
// Raise* methods for the host, which plays the push service.
namespace Plugin.Firebase.CloudMessaging;

public interface IFirebaseCloudMessaging
{
    event EventHandler<FCMNotificationReceivedEventArgs>? NotificationReceived;

    event EventHandler<FCMNotificationTappedEventArgs>? NotificationTapped;

    event EventHandler<FCMTokenChangedEventArgs>? TokenChanged;

    /// <summary>The push token of this install: made once, then kept in a file.</summary>
    Task<string> GetTokenAsync();

    /// <summary>For the host: a notification arrives while the app runs.</summary>
    void RaiseNotificationReceived(FCMNotification notification);

    /// <summary>For the host: the user taps a notification.</summary>
    void RaiseNotificationTapped(FCMNotification notification);

    /// <summary>For the host: the token changes; it is stored and then reported.</summary>
    void RaiseTokenChanged(string token);
}
