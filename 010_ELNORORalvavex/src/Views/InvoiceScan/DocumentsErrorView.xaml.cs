/*
 * Builds the documents error page and binds it to the given view model.
 */
using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.InvoiceScan;

public partial class DocumentsErrorView
{
    public DocumentsErrorView(DocumentsErrorViewModel viewModel)
    {
        // Set before InitializeComponent, so bindings see the view model when markup loads.
        BindingContext = viewModel;
        InitializeComponent();
    }
}
