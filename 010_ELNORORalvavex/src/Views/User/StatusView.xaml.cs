/*
 * Page that binds its XAML to an injected StatusViewModel.
 */
using ELNORO.Ralvavex.ViewModels.User;
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.User;

public partial class StatusView : ContentPageBase
{
    public StatusView(StatusViewModel viewModel)
    {
        // Assigned before InitializeComponent so XAML bindings see it at load.
        BindingContext = viewModel;
        InitializeComponent();
    }
}
