/*
 * Shows the FAQ page, bound to the view model passed into its constructor.
 */
using ELNORO.Ralvavex.ViewModels.More;
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.More;

public partial class FaqView : ContentPageBase
{
    public FaqView(FaqViewModel viewModel)
    {
        // Set before InitializeComponent so XAML bindings resolve against it.
        BindingContext = viewModel;
        InitializeComponent();
    }
}
