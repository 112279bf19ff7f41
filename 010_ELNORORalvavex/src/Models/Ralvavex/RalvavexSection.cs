namespace ELNORO.Ralvavex.Models.Ralvavex;

/// <summary>
/// The pages the Ralvavex dashboard leads to, named by their routes.
/// </summary>
public enum RalvavexSection
{
    Statement,
    Campaigns,
    Cashback
}
