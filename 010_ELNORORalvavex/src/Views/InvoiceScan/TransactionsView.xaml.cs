/*
 * Builds the transactions page, gives its list a row template created from this page, then binds
 * the page to the injected view model.
 */
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.InvoiceScan
{
    public partial class TransactionsView
    {
        public TransactionsView(TransactionsViewModel viewModel)
        {
            // Must run first, because it creates TransactionList from the XAML.
            InitializeComponent();
            // Each row of the list is the page's own TransactionRowTemplate.
            TransactionList.ItemTemplate = new DataTemplate(() => new TransactionRowTemplate(this).LoadDataTemplate());
            BindingContext = viewModel;
        }
    }
}
