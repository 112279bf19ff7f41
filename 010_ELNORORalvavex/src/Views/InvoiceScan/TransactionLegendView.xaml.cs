using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.InvoiceScan;

public partial class TransactionLegendView : ContentPageBase
{
    public TransactionLegendView(TransactionLegendViewModel viewModel)
    {
        // Set before InitializeComponent, as on the other pages; the legend itself is static.
        BindingContext = viewModel;
        InitializeComponent();
    }
}
