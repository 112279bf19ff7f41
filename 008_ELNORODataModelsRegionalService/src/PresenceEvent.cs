/*
 * Models an in-person event with an address, time span, optional texts and link, type values, an
 * optional reminder time and downloads; FullPresenceEvent adds the consultant and an optional
 * distance to each event.
 */
namespace ELNORO.Data.Models.RegionalService;

public class FullPresenceEvent : PresenceEvent
{
    public Consultant Consultant { get; set; } = null!;

    /// <summary>
    /// Nullable, so an event can carry no distance value at all.
    /// </summary>
    public double? Distance { get; set; }
}

public class PresenceEvent
{
    public int Id { get; set; }

    public string CwId { get; set; } = null!;

    public string ConId { get; set; } = null!;

    public DateTime StartDateTime { get; set; }

    public DateTime EndDateTime { get; set; }

    public string? Name { get; set; }

    /// <summary>
    /// Marked null! to silence nullable warnings, yet it stays null until assigned.
    /// </summary>
    public Address Address { get; set; } = null!;

    public string? Description { get; set; }

    public string? AdditionalLink { get; set; }

    public bool ShowAllways { get; set; }

    public bool OldEvent { get; set; }

    public Enums.EventType Type { get; set; }

    public IEnumerable<Enums.EventType> Types { get; set; } = [];

    public string? Url { get; set; }

    /// <summary>
    /// Nullable, so an event may have no reminder time set.
    /// </summary>
    public int? ReminderTime { get; set; }

    public List<MediaInformation> Downloads { get; set; } = [];
}
