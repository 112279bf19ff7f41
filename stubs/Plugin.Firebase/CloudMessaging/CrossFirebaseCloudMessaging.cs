// Stand-in for Plugin.Firebase's CrossFirebaseCloudMessaging: the entry point to push messaging.
// No push service is rebuilt; the host raises the events through IFirebaseCloudMessaging.
namespace Plugin.Firebase.CloudMessaging;

public static class CrossFirebaseCloudMessaging
{
    private static readonly Lazy<IFirebaseCloudMessaging> Instance = new(() => new FirebaseCloudMessagingImplementation());

    public static bool IsSupported => true;

    public static IFirebaseCloudMessaging Current => Instance.Value;
}
