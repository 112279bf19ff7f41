/*
 * Builds the More page, setting the supplied view model as binding context before loading its
 * XAML.
 */
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Views.Base;
using ELNORO.Ralvavex.ViewModels.More;

namespace ELNORO.Ralvavex.Views.More;

public partial class MoreView
{
	public MoreView(MoreViewModel viewModel)
	{
		BindingContext = viewModel;
		InitializeComponent();
	}
}
