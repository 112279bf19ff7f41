/*
 * Page for a video, bound to an injected VideoViewModel.
 */
using ELNORO.Ralvavex.ViewModels.News;

namespace ELNORO.Ralvavex.Views.News;

public partial class VideoView : Base.ContentPageBase
{
	public VideoView(VideoViewModel viewModel)
	{
		BindingContext = viewModel;
		InitializeComponent();
    }
    void OnPageDisappearing(object sender, EventArgs e)
    {
        // Frees the native player; skipped when no handler is attached.
        MediaElement.Handler?.DisconnectHandler();
    }
}
