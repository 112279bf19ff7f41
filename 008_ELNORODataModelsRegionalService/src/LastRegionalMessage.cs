/*
 * Records a published regional message by date, CwId and mail type, and keeps its text parts in a
 * child list.
 */
namespace ELNORO.Data.Models.RegionalService;

public class LastRegionalMessage
{
    public int Id { get; set; }

    public DateTime PublishDate { get; set; }

    public string CwId { get; set; } = null!;

    public MailType Type { get; set; }

    public List<LastRegionalMessageText> LastRegionalMessageTexts { get; set; } = [];
}
