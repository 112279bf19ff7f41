using Microsoft.Maui.Controls;

namespace ELNORO.Ralvavex.Views.Templates;

public partial class RalvavexCashbackTemplate : ContentView
{
	/// <summary>
	/// Layout lives in the XAML; StaticResource keys WelvaZoColor and LineColor must resolve.
	/// </summary>
	public RalvavexCashbackTemplate()
	{
		// Must run before any named element or resource lookup is used.
		InitializeComponent();
	}
}
