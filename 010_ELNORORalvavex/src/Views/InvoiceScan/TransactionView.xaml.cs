using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.InvoiceScan;

public partial class TransactionView : ContentPageBase
{
    public TransactionView(TransactionViewModel viewModel)
    {
        // Set before InitializeComponent so XAML bindings find the view model immediately.
        BindingContext = viewModel;
        InitializeComponent();
    }
}
