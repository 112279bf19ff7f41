namespace ELNORO.Ralvavex.Services.BadgeCounter;

/// <summary>
/// Holds the unread count shown on the app icon.
/// </summary>
public static class BadgeCounterService
{
    public static int Count { get; private set; }

    public static void SetCount(int count)
    {
        Count = count;
    }
}
