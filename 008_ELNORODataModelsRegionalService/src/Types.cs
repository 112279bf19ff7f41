/*
 * Declares nested link, group and event enums inside Enums, plus the top-level flags enum
 * MailType.
 */
namespace ELNORO.Data.Models.RegionalService;

public static class Enums
{
    public enum LinkType
    {
        Pdf = 0,
        Ics = 1
    }

    public enum GroupType
    {
        Unknown = 0,
        Agriculture = 1,
        Specialized = 2,
        Seed = 3
    }

    public enum EventType
    {
        Unknown = 0,
        Agriculture = 1,
        Specialized = 2,
        Seed = 3
    }
}

/// <summary>
/// Values are distinct bits, so Vegetable | Seed equals 2 + 8 = 10, and Unknown is 0 with no bit
/// set.
/// </summary>
[Flags]
public enum MailType
{
    Unknown = 0,
    Agriculture = 1,
    Vegetable = 1 << 1,
    WineFruit = 1 << 2,
    Seed = 1 << 3
}
