/*
 * Help page whose XAML bindings resolve against the constructor-supplied view model.
 */
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.More;

public partial class HelpView : ContentPageBase
{
	public HelpView(ViewModels.More.HelpViewModel viewModel)
	{
		// Set before InitializeComponent so bindings find their source as the XAML loads.
		BindingContext = viewModel;
		InitializeComponent();
	}
}
