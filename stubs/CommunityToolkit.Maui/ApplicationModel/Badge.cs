// Stand-in for CommunityToolkit.Maui's Badge (the app icon badge): the count is kept in memory
// and readable through Count, so the host can show it.
namespace CommunityToolkit.Maui.ApplicationModel;

public interface IBadge
{
    /// <summary>The count last set; 0 means no badge.</summary>
    uint Count { get; }

    void SetCount(uint count);
}

public static class Badge
{
    public static IBadge Default { get; } = new BadgeImplementation();
}

internal sealed class BadgeImplementation : IBadge
{
    private uint _count;

    public uint Count => Volatile.Read(ref _count);

    public void SetCount(uint count) => Volatile.Write(ref _count, count);
}
