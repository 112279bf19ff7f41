/*
 * Models an online event with ids, a time span, texts, type values, a link and downloads;
 * FullOnlineEvent adds the consultant to each event itself, while EventListing groups events under
 * one consultant.
 */
namespace ELNORO.Data.Models.RegionalService;

public class FullOnlineEvent : OnlineEvent
{
    public Consultant Consultant { get; set; } = null!;
}

public class OnlineEvent
{
    public int Id { get; set; }

    public string CwId { get; set; } = null!;

    public string ConId { get; set; } = null!;

    public DateTime StartDateTime { get; set; }

    public DateTime EndDateTime { get; set; }

    public string Name { get; set; } = null!;

    public string Description { get; set; } = null!;

    public bool ShowAllways { get; set; }

    public bool OldEvent { get; set; }

    /// <summary>
    /// A single Type and a Types sequence exist side by side, and nothing here keeps them
    /// consistent.
    /// </summary>
    public Enums.EventType Type { get; set; }

    public IEnumerable<Enums.EventType> Types { get; set; } = [];

    public string Url { get; set; } = null!;

    public List<MediaInformation> Downloads { get; set; } = [];
}
