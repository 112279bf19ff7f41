/*
 * Page that takes its view model through the constructor and binds its XAML to it.
 */
using ELNORO.Ralvavex.ViewModels.Ralvavex;
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.Ralvavex;
public partial class TransactionView : ContentPageBase
{
    public TransactionView(TransactionViewModel viewModel)
    {
        // Set before InitializeComponent, so bindings see the view model as soon as the XAML
        // loads.
        BindingContext = viewModel;
        InitializeComponent();
    }
}
