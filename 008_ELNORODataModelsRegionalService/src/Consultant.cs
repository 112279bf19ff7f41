/*
 * Carries a consultant's identifiers, name, optional contact details, links and group types as
 * settable properties with no logic.
 */
namespace ELNORO.Data.Models.RegionalService;

public class Consultant
{
    public int Id { get; set; }

    /// <summary>
    /// The null! initializer only silences nullable warnings, so the string is still null until
    /// something assigns it.
    /// </summary>
    public string CwId { get; set; } = null!;

    public string ConId { get; set; } = null!;

    public string? FirstName { get; set; }

    public string LastName { get; set; } = null!;

    public Contact? Contact { get; set; }

    public Enums.GroupType Type { get; set; }

    public List<Enums.GroupType> Types { get; set; } = [];

    public string? Title { get; set; }

    public string? ImageUrl { get; set; }

    public string? ConsultantUrl { get; set; }
}
