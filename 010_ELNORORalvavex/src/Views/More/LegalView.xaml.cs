/*
 * Page that receives its view model through the constructor and binds to it before building its
 * XAML controls.
 */
using System.Web;
using ELNORO.Ralvavex.ViewModels.More;
using ELNORO.Ralvavex.Views.Base;
using Microsoft.Maui.Controls.Internals;

namespace ELNORO.Ralvavex.Views.More;

public partial class LegalView : ContentPageBase
{
    public LegalView(LegalViewModel viewModel)
    {
        // Set first so bindings declared in XAML resolve against this view model as the controls
        // are created.
        this.BindingContext = viewModel;
        
        this.InitializeComponent();
    }
}
