/*
 * Page that receives its view model through the constructor and binds its XAML layout to it.
 */
using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.InvoiceScan;

public partial class SavedInvoiceScansView : ContentPageBase
{
    public SavedInvoiceScansView(SavedInvoiceScansViewModel viewModel)
    {
        // Assigned before InitializeComponent, so the XAML bindings find the view model as soon as
        // they are created.
        BindingContext = viewModel;
#pragma warning disable MVVMTK0045 // Using [ObservableProperty] on fields is not AOT compatible for WinRT native platforms
        InitializeComponent();
#pragma warning restore MVVMTK0045 // Using [ObservableProperty] on fields is not AOT compatible for WinRT native platforms
    }
}
