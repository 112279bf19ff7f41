/*
 * Code-behind for a content view whose layout comes from XAML.
 */
using ELNORO.Ralvavex.ViewModels.Ralvavex;

namespace ELNORO.Ralvavex.Views.Templates.Cashback;

public partial class RalvavexBurnErrorStateView : ContentView
{
	public RalvavexBurnErrorStateView()
	{
		// Builds the XAML-declared content; without it the view is empty.
		InitializeComponent();
	}
}
