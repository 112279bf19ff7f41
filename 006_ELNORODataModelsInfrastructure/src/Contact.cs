/*
 * Optional phone, mobile and mail values held by a consultant.
 */
namespace ELNORO.Data.Models.Infrastructure;

public class Contact
{
    public string? Phone { get; set; }
    public string? Mobile { get; set; }
    public string? Mail { get; set; }
}
