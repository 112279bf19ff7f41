/*
 * Page that takes its view model through the constructor and binds to it before loading its
 * markup.
 */
using ELNORO.Ralvavex.ViewModels.Ralvavex;
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.Ralvavex;

public partial class RalvavexView : ContentPageBase
{
    public RalvavexView(RalvavexViewModel viewModel)
    {
        BindingContext = viewModel;
        InitializeComponent();
    }
}
