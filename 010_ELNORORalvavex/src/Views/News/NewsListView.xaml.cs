/*
 * Page for the news list, bound to an injected NewsListViewModel.
 */
using ELNORO.Ralvavex.ViewModels.News;

namespace ELNORO.Ralvavex.Views.News;

public partial class NewsListView : Base.ContentPageBase
{
    public NewsListView(NewsListViewModel viewModel)
    {
        BindingContext = viewModel;
        InitializeComponent();
    }
}
