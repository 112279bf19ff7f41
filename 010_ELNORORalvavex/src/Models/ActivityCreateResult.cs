using ELNORO.Data.Models.Ralvavex;

namespace ELNORO.Ralvavex.Models;

/// <summary>
/// Outcome of a sent activity with the text shown to the user; JoinedCampaign is the campaign it
/// joined, if any.
/// </summary>
public class ActivityCreateResult
{
    public bool Result { get; set; }
    public string Text { get; set; }
    public JoinedCampaign JoinedCampaign { get; set; }
}
