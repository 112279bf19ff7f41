/*
 * Page that receives its view model through the constructor and uses it as its binding source.
 */
using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.InvoiceScan;

public partial class SelectInvoiceImageView : ContentPageBase
{
  public SelectInvoiceImageView(SelectInvoiceImageViewModel viewModel)
  {
    // Set before the markup loads, so bindings resolve against it right away.
    BindingContext = viewModel;
    InitializeComponent();
  }
}
