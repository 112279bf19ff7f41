/*
 * Code-behind for a MAUI content view whose layout is declared in XAML.
 */
using Microsoft.Maui.Controls;

namespace ELNORO.Ralvavex.Views.Templates.Cashback;

public partial class SuccessStateView : ContentView
{
	public SuccessStateView()
	{
		// Builds the child elements declared in the XAML markup.
		InitializeComponent();
	}
}
