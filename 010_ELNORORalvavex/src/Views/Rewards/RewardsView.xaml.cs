/*
 * Page whose XAML bindings resolve against the rewards view model it is given.
 */
using ELNORO.Ralvavex.Views.Base;
using ELNORO.Ralvavex.ViewModels.Rewards;

namespace ELNORO.Ralvavex.Views.Rewards;

public partial class RewardsView : ContentPageBase
{
    public RewardsView(RewardsViewModel viewModel)
    {
        // Assigned before InitializeComponent, so bindings created during XAML loading already see
        // it.
        BindingContext = viewModel;

        InitializeComponent();
    }
}
