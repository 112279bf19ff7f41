namespace ELNORO.Ralvavex.Views.Templates;

public partial class RalvavexPromotionsTemplate : ContentView
{
	/// <summary>
	/// Campaigns card of the Ralvavex page; the Campaigns RalvavexPageItem carries no text, so the
	/// layout is fixed.
	/// </summary>
	public RalvavexPromotionsTemplate()
	{
		InitializeComponent();
	}
}
