/*
 * Page that binds its XAML markup to the view model passed into its constructor.
 */
using ELNORO.Ralvavex.ViewModels.Ralvavex;

namespace ELNORO.Ralvavex.Views.Ralvavex;

public partial class StatementView : Base.ContentPageBase
{
	public StatementView(StatementViewModel viewModel)
	{
		this.BindingContext = viewModel;
		this.InitializeComponent();
	}
}
