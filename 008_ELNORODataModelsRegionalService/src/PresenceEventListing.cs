/*
 * Pairs one consultant with the in-person events listed for them.
 */
namespace ELNORO.Data.Models.RegionalService;

public class PresenceEventListing
{
    public Consultant Consultant { get; set; } = null!;

    public List<PresenceEvent> Events { get; set; } = [];
}
