using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.InvoiceScan;

public partial class SubmittingInvoiceView : ContentPageBase
{
    public SubmittingInvoiceView(SubmittingInvoiceViewModel viewModel)
    {
        // Set before InitializeComponent so the compiled bindings resolve against the view model
        // on first load.
        BindingContext = viewModel;
        InitializeComponent();
    }
}
