/*
 * Page for invoice scanning that takes its view model through the constructor and binds to it.
 */
using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.InvoiceScan
{
    public partial class ScanInvoiceView : ContentPageBase
    {
        public ScanInvoiceView(ScanInvoiceViewModel viewModel)
        {
            // The context is set before InitializeComponent, so XAML bindings find the view model
            // as soon as they are created.
            BindingContext = viewModel;
            InitializeComponent();
        }
    }
}
