/*
 * Page that receives its view model through the constructor and binds to it.
 */
using ELNORO.Ralvavex.ViewModels.More;

namespace ELNORO.Ralvavex.Views.More
{
    public partial class SettingsView : Base.ContentPageBase
    {
        public SettingsView(SettingsViewModel viewModel)
        {
            // Assigned before InitializeComponent so bindings see the view model as they are
            // built.
            BindingContext = viewModel;
            InitializeComponent();
        }
    }
}
