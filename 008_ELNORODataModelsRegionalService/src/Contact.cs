/*
 * Holds a consultant's phone, mobile and mail strings, any of which may be null.
 */
namespace ELNORO.Data.Models.RegionalService;

public class Contact
{
    public string? Phone { get; set; }
    public string? Mobile { get; set; }
    public string? Mail { get; set; }
}
