using ELNORO.Ralvavex.ViewModels.Base;
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.InvoiceScan;

public partial class ImageView : ContentPageBase
{
    public ImageView(ImageViewModel viewModel)
    {
        // Set before InitializeComponent so the compiled bindings resolve against the view model
        // on first load.
        BindingContext = viewModel;
        InitializeComponent();
    }
}
