namespace ELNORO.Ralvavex.Models;

/// <summary>
/// One entry of the More menu; Type decides where it leads.
/// </summary>
public class NavItem
{
    public NavType Type { get; set; }
    public string Name { get; set; }
    public string Image { get; set; }
    public bool IsLast { get; set; }
}
