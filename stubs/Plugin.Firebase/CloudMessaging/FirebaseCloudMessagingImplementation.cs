// Stand-in for Plugin.Firebase's cloud messaging implementation: the token is a GUID made once per
// install and stored under LocalApplicationData; events fire only when the host raises them.
namespace Plugin.Firebase.CloudMessaging;

internal sealed class FirebaseCloudMessagingImplementation : IFirebaseCloudMessaging
{
    private static readonly string TokenPath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
        "Plugin.Firebase", "fcm-token.txt");

    private readonly object _tokenLock = new();

    public event EventHandler<FCMNotificationReceivedEventArgs>? NotificationReceived;

    public event EventHandler<FCMNotificationTappedEventArgs>? NotificationTapped;

    public event EventHandler<FCMTokenChangedEventArgs>? TokenChanged;

    /// <summary>
    /// Plugin.Firebase asks Firebase for the registration token; here it changes only through
    /// RaiseTokenChanged or when the file is gone.
    /// </summary>
    public Task<string> GetTokenAsync()
    {
        lock (_tokenLock)
        {
            if (File.Exists(TokenPath))
            {
                var stored = File.ReadAllText(TokenPath).Trim();
                if (stored.Length > 0)
                {
                    return Task.FromResult(stored);
                }
            }

            var token = Guid.NewGuid().ToString("N");
            WriteToken(token);
            return Task.FromResult(token);
        }
    }

    public void RaiseNotificationReceived(FCMNotification notification) =>
        NotificationReceived?.Invoke(this, new FCMNotificationReceivedEventArgs(notification));

    public void RaiseNotificationTapped(FCMNotification notification) =>
        NotificationTapped?.Invoke(this, new FCMNotificationTappedEventArgs(notification));

    public void RaiseTokenChanged(string token)
    {
        lock (_tokenLock)
        {
            WriteToken(token);
        }

        TokenChanged?.Invoke(this, new FCMTokenChangedEventArgs(token));
    }

    private static void WriteToken(string token)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(TokenPath)!);
        File.WriteAllText(TokenPath, token);
    }
}
