/*
 * Builds the transaction page around an injected view model that serves as its binding context.
 */
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;
using ELNORO.Ralvavex.ViewModels.InvoiceScan;

namespace ELNORO.Ralvavex.Views.InvoiceScan;

public partial class TransactionView : ContentPageBase
{
    public TransactionView(TransactionsViewModel viewModel)
	{
        // Set before InitializeComponent so the XAML bindings resolve against the view model as
        // they are created.
        BindingContext = viewModel;
        InitializeComponent();
    }
}
