namespace ELNORO.Data.Models.RegionalService;

/// <summary>
/// Postal address of an on-site event.
/// </summary>
public class Address
{
    public string? Street { get; set; }
    public string? ZipCode { get; set; }
    public string? City { get; set; }
}
