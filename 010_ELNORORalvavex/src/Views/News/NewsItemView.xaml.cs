/*
 * Page whose XAML binds to the news item view model given to its constructor.
 */
using ELNORO.Ralvavex.ViewModels.News;

namespace ELNORO.Ralvavex.Views.News;

public partial class NewsItemView : ELNORO.Ralvavex.Views.Base.ContentPageBase
{
	public NewsItemView(NewsItemViewModel viewModel)
	{
		// Set before InitializeComponent so XAML bindings resolve against the view model when
		// created.
		this.BindingContext = viewModel;
		InitializeComponent();
	}

}
