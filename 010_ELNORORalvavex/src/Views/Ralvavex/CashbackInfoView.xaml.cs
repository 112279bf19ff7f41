/*
 * A page that takes its view model in the constructor and binds its markup to it.
 */
using ELNORO.Ralvavex.ViewModels.Ralvavex;
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.Ralvavex;

public partial class CashbackInfoView : ContentPageBase
{
    public CashbackInfoView(CashbackInfoViewModel viewModel)
    {
        // Set before InitializeComponent, so XAML bindings find this view model when first
        // applied.
        BindingContext = viewModel;
        InitializeComponent();
    }
}
