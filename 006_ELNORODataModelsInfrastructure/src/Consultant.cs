/*
 * Consultant record with two string identifiers, names, image and profile URLs, an optional nested
 * Contact, a GroupType and its group memberships.
 */
namespace ELNORO.Data.Models.Infrastructure;

public class Consultant
{
    public int Id { get; set; }

    public string? ConId { get; set; }

    public string? CwId { get; set; }

    public string? FirstName { get; set; }

    public string? LastName { get; set; }

    public string? ImageUrl { get; set; }

    public string? LegacyImageUrl { get; set; }

    public string? ConsultantUrl { get; set; }

    public Contact? Contact { get; set; }

    public Enums.GroupType Type { get; set; }

    /// <summary>
    /// Paired with ConsultantGroup.Consultants, giving a many-to-many link between consultants and
    /// groups.
    /// </summary>
    public ICollection<ConsultantGroup>? Groups { get; set; }
}
