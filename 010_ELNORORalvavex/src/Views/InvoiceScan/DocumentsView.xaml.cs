using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;
using ELNORO.Ralvavex.Views.Templates;

namespace ELNORO.Ralvavex.Views.InvoiceScan;

public partial class DocumentsView : ContentPageBase
{
    public DocumentsView(DocumentsViewModel viewModel)
    {
        // Set before InitializeComponent so the compiled bindings resolve against the view model
        // on first load.
        BindingContext = viewModel;
        InitializeComponent();
        // The popup's content inherits the page's view model as its binding context.
        InputPopup.Content = (View)new InvoiceScanDocumentsPopupTemplate().CreateContent();
    }
}
