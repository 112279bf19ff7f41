/*
 * Code-behind for a XAML content view that only builds its layout.
 */
namespace ELNORO.Ralvavex.Views.Templates.Cashback;

public partial class ErrorStateView : ContentView
{
	public ErrorStateView()
	{
		// Loads the XAML-declared layout; named elements are null before this.
		InitializeComponent();
	}
}
