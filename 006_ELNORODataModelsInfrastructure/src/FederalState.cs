/*
 * Federal state with a numeric Id and a display name.
 */
namespace ELNORO.Data.Models.Infrastructure;

public class FederalState
{
    public int Id { get; set; }

    public string Name { get; set; }
}
