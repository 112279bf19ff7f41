/*
 * Binds the contact page to the view model passed into its constructor, then loads its XAML
 * layout.
 */
using ELNORO.Ralvavex.ViewModels.More;
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.More;

public partial class ContactView : ContentPageBase
{
	public ContactView(ContactViewModel viewModel)
	{
		// Assigned before the XAML loads, so its bindings resolve against this view model.
		BindingContext = viewModel;

		InitializeComponent();
	}
}
