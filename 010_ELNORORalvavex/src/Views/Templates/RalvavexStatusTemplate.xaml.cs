namespace ELNORO.Ralvavex.Views.Templates;

public partial class RalvavexStatusTemplate : ContentView
{
	/// <summary>
	/// Points card of the Ralvavex page; binds the Status RalvavexPageItem (Text01 expiry label,
	/// Text02 available points, Text03 points to expire, Text04 tier).
	/// </summary>
	public RalvavexStatusTemplate()
	{
		InitializeComponent();
	}
}
