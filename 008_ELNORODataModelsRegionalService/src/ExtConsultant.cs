/*
 * Extends the consultant model with a list of regions and one optional sales region.
 */
namespace ELNORO.Data.Models.RegionalService;

public class ExtConsultant : Consultant
{
    public List<string> Regions { get; set; } = [];

    public string? SalesRegion { get; set; }
}
