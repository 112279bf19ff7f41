using ELNORO.Ralvavex.ViewModels.Base;
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views;

public partial class PdfViewerView : ContentPageBase
{
    public PdfViewerView(PdfViewerViewModel viewModel)
    {
        // Set before InitializeComponent so the compiled bindings resolve against the view model.
        BindingContext = viewModel;
        InitializeComponent();
    }
}
