/*
 * Season record holding a string identifier and a display name.
 */
namespace ELNORO.Data.Models.Infrastructure;

public class Season
{
    public string? Id { get; set; }
    public string? Name { get; set; }
}
