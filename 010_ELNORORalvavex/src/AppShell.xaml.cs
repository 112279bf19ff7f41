using System.Diagnostics.CodeAnalysis;

using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Views.InvoiceScan;
using ELNORO.Ralvavex.Views.More;
using ELNORO.Ralvavex.Views.News;
using ELNORO.Ralvavex.Views.Ralvavex;
using ELNORO.Ralvavex.Views.Rewards;

namespace ELNORO.Ralvavex;

[SuppressMessage("ReSharper", "HeuristicUnreachableCode")]
public partial class AppShell : Shell
{
    private readonly INavigationService _navigationService;

    public AppShell(INavigationService navigationService)
    {
        _navigationService = navigationService;

        // Routes are registered before the XAML is loaded, ahead of any navigation the shell could
        // start.
        InitializeRouting();

        InitializeComponent();
    }

    protected override async void OnHandlerChanged()
    {
        base.OnHandlerChanged();

        // The handler is null when the shell is detached, so the navigation service is initialised
        // only once a platform handler exists.
        if (Handler != null)
        {
            await _navigationService.InitializeAsync();
        }
    }

    protected override void OnNavigating(ShellNavigatingEventArgs args)
    {
        base.OnNavigating(args);
        var location = args.Source;

        _ = location;
    }

    private static void InitializeRouting()
    {
        Routing.RegisterRoute("User/Login", typeof(Views.User.LoginView));
        Routing.RegisterRoute("User/Status", typeof(Views.User.StatusView));
        Routing.RegisterRoute("User/UpdatePassword", typeof(Views.User.UpdatePasswordView));

        // The Ralvavex tab.

        // The News tab.

        // The Sammeln tab.

        // The Prämien and Mehr tabs.
        Routing.RegisterRoute("Settings", typeof(Views.More.SettingsView));
        Routing.RegisterRoute("Contact", typeof(Views.More.ContactView));
        Routing.RegisterRoute("Legal", typeof(Views.More.LegalView));
        Routing.RegisterRoute("Help", typeof(Views.More.HelpView));
        Routing.RegisterRoute("FAQ", typeof(Views.More.FaqView));
        Routing.RegisterRoute("MoreApps", typeof(Views.More.MoreAppsView));
    }
}
