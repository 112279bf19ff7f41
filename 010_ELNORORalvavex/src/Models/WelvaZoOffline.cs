namespace ELNORO.Ralvavex.Models;

/// <summary>
/// The platform's maintenance state, with whether it could be reached and the text for the user.
/// </summary>
public class WelvaZoOffline : ELNORO.Data.Models.WelvaZo.Authentication.WelvaZoOffline
{
    public bool Connectivity { get; set; }
    public string DisplayText { get; set; }
}
