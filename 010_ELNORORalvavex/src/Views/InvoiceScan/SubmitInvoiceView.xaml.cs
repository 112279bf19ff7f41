/*
 * Page that takes its view model through the constructor and makes it the binding context before
 * building its XAML content.
 */
using ELNORO.Ralvavex.ViewModels.InvoiceScan;

namespace ELNORO.Ralvavex.Views.InvoiceScan;

public partial class SubmitInvoiceView : Base.ContentPageBase
{
    public SubmitInvoiceView(SubmitInvoiceViewModel viewModel)
    {
        BindingContext = viewModel;

        InitializeComponent();
    }
}
