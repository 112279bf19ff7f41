using ELNORO.Ralvavex.ViewModels;

namespace ELNORO.Ralvavex.Views;

/// <summary>
/// <see cref="AppNewsView"/> 用來顯示 HTML 內容。
/// </summary>
public partial class AppNewsView : Base.ContentPageBase
{
	public AppNewsView(AppNewsViewModel viewModel)
	{
		// Set before InitializeComponent so the XAML bindings, including the WebView behavior's,
		// resolve against this view model.
		BindingContext = viewModel;

        InitializeComponent();
	}
}
