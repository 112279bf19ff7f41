/*
 * Code-behind for a XAML-compiled page that receives its view model through the constructor and
 * uses it as the binding context.
 */
using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;
using Microsoft.Maui.Controls.Xaml;

namespace ELNORO.Ralvavex.Views.InvoiceScan;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelectInvoiceView : ContentPageBase
{
    public SelectInvoiceView(SelectInvoiceViewModel viewModel)
    {
        // Assigned before InitializeComponent, so bindings created while the XAML loads already
        // see this view model.
        BindingContext = viewModel;
        InitializeComponent();
    }
}
