/*
 * A page that receives its view model through the constructor and binds to it before loading its
 * markup.
 */
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.User;

public partial class UpdatePasswordView : ContentPageBase
{
    public UpdatePasswordView(ViewModels.User.UpdatePasswordViewModel viewModel)
	{
        BindingContext = viewModel;

		InitializeComponent();
	}
}
