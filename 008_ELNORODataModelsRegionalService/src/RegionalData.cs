/*
 * Groups a consultant's regional messages with the mail type they fall under.
 */
namespace ELNORO.Data.Models.RegionalService;

public class RegionalData
{
    public List<RegionalMessage> Messages { get; set; } = [];
    public Consultant Consultant { get; set; } = null!;

    public MailType Type { get; set; }
}
