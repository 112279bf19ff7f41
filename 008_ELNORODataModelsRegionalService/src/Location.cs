/*
 * Describes a place by optional id, name and zip code, with the regional data attached to it.
 */
namespace ELNORO.Data.Models.RegionalService;

public class Location
{
    public string? Id { get; set; }
    public string? Name { get; set; }
    public string? ZipCode { get; set; }
    public List<RegionalData> RegionalDataList { get; set; } = [];
}
