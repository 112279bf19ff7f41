/*
 * Top-level sales region identified by a string RegionId and a name.
 */
namespace ELNORO.Data.Models.Infrastructure;

public class MainSalesRegion
{
    public string? Name { get; set; }
    public string? RegionId { get; set; }
}
