/*
 * Common base for view models. It holds the navigation and settings services and creates the
 * appear and disappear commands that wrap AppearAsync and DisappearAsync. Subclasses override
 * those methods and ApplyQueryAttributes, whose base versions do nothing.
 */
using ELNORO.Ralvavex.Classes;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Settings;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Networking;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace ELNORO.Ralvavex.ViewModels.Base;

public abstract partial class ViewModelBase : ObservableObject, IViewModelBase, IQueryAttributable
{
    [ObservableProperty]
    private bool _isBusy;

    [ObservableProperty]
    private bool _isInitialized;

    [ObservableProperty]
    private string _title;

    [ObservableProperty]
    private Theme _appTheme;

    public INavigationService NavigationService { get; }

    public ISettingsService SettingsService { get; }

    public IAsyncRelayCommand AppearAsyncCommand { get; }

    public IAsyncRelayCommand DisappearAsyncCommand { get; }

    protected ViewModelBase(INavigationService navigationService, ISettingsService settingsService)
    {
        NavigationService = navigationService;
        SettingsService = settingsService;

        // IsInitialized becomes true only after AppearAsync finishes without throwing. With
        // FlowExceptionsToTaskScheduler, an exception is not rethrown to the command's caller; it
        // is reported through TaskScheduler.UnobservedTaskException instead.
        AppearAsyncCommand = new AsyncRelayCommand(async () => { await AppearAsync(); IsInitialized = true; }, AsyncRelayCommandOptions.FlowExceptionsToTaskScheduler);
        DisappearAsyncCommand = new AsyncRelayCommand(async () => { await DisappearAsync(); }, AsyncRelayCommandOptions.FlowExceptionsToTaskScheduler);
    }

    public virtual void ApplyQueryAttributes(IDictionary<string, object> query)
    {
    }

    public virtual Task AppearAsync()
    {
        return Task.CompletedTask;
    }

    public virtual Task DisappearAsync()
    {
        return Task.CompletedTask;
    }

    public async Task<bool> CheckConnectivity(IConnectivity connectivity)
    {
        // Only full Internet access passes this check. ConstrainedInternet, Local, None and
        // Unknown all show the alert on Shell.Current and return false once it is dismissed.
        if (connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            await Shell.Current.DisplayAlert("Keine Verbindung!", "Bitte überprüfen Sie ihre Internetverbindung und versuchen Sie es dann erneut.", "OK");
            return false;
        }

        return true;
    }
}
