/*
 * RegionalText holds a publish date, mail type and a sequence of RegText entries, each with
 * content, videos and ExtMediaInformation attachments and gallery images.
 */
namespace ELNORO.Data.Models.RegionalService;

public class RegText
{
    public int Id { get; set; }

    public string Content { get; set; } = null!;

    public IEnumerable<Video> Videos { get; set; } = [];

    public IEnumerable<ExtMediaInformation> Attachments { get; set; } = [];

    public IEnumerable<ExtMediaInformation> ImageGallery { get; set; } = [];
}

public class RegionalText
{
    public DateTime PublishDate { get; set; }

    public MailType Type { get; set; }

    public IEnumerable<RegText> Texts { get; set; } = [];
}

/// <summary>
/// Adds no members, so it carries exactly the MediaInformation fields.
/// </summary>
public class ExtMediaInformation : MediaInformation
{
}
