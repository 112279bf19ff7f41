/*
 * Sales region with a string Id and an optional parent MainSalesRegion.
 */
namespace ELNORO.Data.Models.Infrastructure;

public class SalesRegion
{
    public string? Id { get; set; }
    public MainSalesRegion? MainSalesRegion { get; set; }
}
