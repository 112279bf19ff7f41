using ELNORO.Ralvavex.ViewModels.Base;

namespace ELNORO.Ralvavex.Views.Base;

/// <summary>
/// Base of the app's pages: runs the view model's appear and disappear commands, where every
/// screen loads its data.
/// </summary>
public class ContentPageBase : ContentPage
{
    public ContentPageBase()
    {
        // The header shows the view model's title.
        SetBinding(TitleProperty, new Binding(nameof(IViewModelBase.Title)));
    }

    public IViewModelBase? ViewModel
    {
        get => BindingContext as IViewModelBase;
        set => BindingContext = value;
    }

    public void ForceLayoutUpdate()
    {
        InvalidateMeasure();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        ViewModel?.AppearAsyncCommand.Execute(null);
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        ViewModel?.DisappearAsyncCommand.Execute(null);
    }
}
