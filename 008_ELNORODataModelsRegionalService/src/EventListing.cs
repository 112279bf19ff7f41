/*
 * Pairs one consultant with the online events listed for them.
 */
namespace ELNORO.Data.Models.RegionalService;

public class EventListing
{
    public Consultant Consultant { get; set; } = null!;

    public List<OnlineEvent> Events { get; set; } = [];
}
