/*
 * Geographic region as an Id and name, with a fixed list of six known regions.
 */
namespace ELNORO.Data.Models.Infrastructure;

public class GeoRegion
{
    /// <summary>
    /// Public, static and mutable, so every caller shares this one list instance.
    /// </summary>
    public static List<GeoRegion> GeoRegions = new()
    {
        new GeoRegion { Id = 1, Name = "Nordwest" },
        new GeoRegion { Id = 2, Name = "Ost" },
        new GeoRegion { Id = 3, Name = "Süd" },
        new GeoRegion { Id = 4, Name = "Südwest" },
        new GeoRegion { Id = 5, Name = "Nord" },
        new GeoRegion { Id = 6, Name = "West" }
    };

    public int Id { get; set; }

    public string Name { get; set; }
}
