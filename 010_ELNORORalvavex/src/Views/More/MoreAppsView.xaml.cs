using ELNORO.Ralvavex.ViewModels.More;
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.More;

public partial class MoreAppsView : ContentPageBase
{
    public MoreAppsView(MoreAppsViewModel viewModel)
    {
        // Set before InitializeComponent so the bindings resolve against the view model at once.
        BindingContext = viewModel;
        InitializeComponent();
    }
}
