/*
 * Named group of consultants typed by GroupType; Consultants is the reverse side of
 * Consultant.Groups.
 */
namespace ELNORO.Data.Models.Infrastructure;

public class ConsultantGroup
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public Enums.GroupType Type { get; set; }

    public ICollection<Consultant>? Consultants { get; set; }
}
