/*
 * Code-behind for the invoice scan page, which receives its view model through the constructor and
 * binds to it.
 */
using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;
using CommunityToolkit.Maui.Views;

namespace ELNORO.Ralvavex.Views.InvoiceScan;

public partial class InvoiceScanView
{
    public InvoiceScanView(InvoiceScanViewModel viewModel)
    {
        // Assigned before InitializeComponent, so bindings built from the XAML resolve against
        // this view model at once.
        BindingContext = viewModel;

        InitializeComponent();
    }
}
