/*
 * Campaigns page that takes its view model in the constructor and makes it the page's binding
 * source.
 */
using ELNORO.Ralvavex.ViewModels.Ralvavex;
using ELNORO.Ralvavex.Views.Base;

using Microsoft.Maui.Controls;

namespace ELNORO.Ralvavex.Views.Ralvavex;

public partial class CampaignsView : ContentPageBase
{
    public CampaignsView(CampaignsViewModel viewModel)
    {
        // Assigned before InitializeComponent, so the markup's bindings resolve against this view
        // model.
        BindingContext = viewModel;

        InitializeComponent();
    }
}
