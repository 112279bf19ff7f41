using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.InvoiceScan;

public partial class TransactionView : ContentPageBase
{
    public TransactionView(TransactionViewModel viewModel)
    {
        // Set before InitializeComponent so XAML bindings find the view model immediately.
        // BindingContext and ViewModel share one instance, so the XAML bindings and the
        // code-behind see the same state.
        BindingContext = ViewModel = viewModel;
        InitializeComponent();
        BindableLayout.SetItemTemplate(InvoiceItemList, CreateTransactionItemTemplate());
    }
}
