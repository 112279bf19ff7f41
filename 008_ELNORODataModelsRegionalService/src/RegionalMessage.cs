/*
 * Carries one regional message for display: ids, date, mail types, crop details, flags, filter
 * ids, text and teaser, plus image, attachment and video collections.
 */
namespace ELNORO.Data.Models.RegionalService;

public class RegionalMessage
{
    public Guid Id { get; set; }

    public int TextId2 { get; set; }

    public string? TextId { get; set; }

    public string? ListOverhead { get; set; }

    public DateTime Date { get; set; }

    /// <summary>
    /// Type and MailType are separate MailType values; because MailType is a flags enum, each can
    /// hold several categories combined.
    /// </summary>
    public MailType Type { get; set; }

    public MailType MailType { get; set; }

    public string CwId { get; set; } = null!;

    public string ConId { get; set; } = null!;

    public int CropId { get; set; }

    public string? CropName { get; set; }

    public string? CropImageUrl { get; set; }

    public bool AdHoc { get; set; }

    public bool IsNew { get; set; }

    public string FilterIds { get; set; } = null!;

    public string? Text { get; set; }

    public IEnumerable<MediaInformation> Images { get; set; } = [];

    public IEnumerable<MediaInformation> Attachments { get; set; } = [];

    public IEnumerable<Video> Videos { get; set; } = [];

    public string? Teaser { get; set; }
}
