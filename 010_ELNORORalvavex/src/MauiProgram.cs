using CommunityToolkit.Maui.ApplicationModel;

using ELNORO.Ralvavex.Services.Caching;
using ELNORO.Ralvavex.Services.Login;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.OpenUrl;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Request;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.User;
using ELNORO.Ralvavex.Views.User;

namespace ELNORO.Ralvavex;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();

        // Services are singletons; the navigation service hands itself to every new AppShell.
        builder.Services.AddSingleton<ICachingService, CachingService>();
        builder.Services.AddSingleton<ISettingsService, SettingsService>();
        builder.Services.AddSingleton(Connectivity.Current);
        builder.Services.AddSingleton<IRequestService, RequestService>();
        builder.Services.AddSingleton<ILoginService, LoginService>();
        builder.Services.AddSingleton(Badge.Default);
        builder.Services.AddSingleton<IRepository, Repository>();
        builder.Services.AddSingleton<INavigationService, NavigationService>();
        builder.Services.AddSingleton<IOpenUrlService, OpenUrlService>();

        // View models and pages are made anew for every navigation.
        builder.Services.AddTransient<LoginViewModel>();
        builder.Services.AddTransient<LoginView>();
        builder.Services.AddTransient<StatusViewModel>();
        builder.Services.AddTransient<StatusView>();
        builder.Services.AddTransient<UpdatePasswordViewModel>();
        builder.Services.AddTransient<UpdatePasswordView>();

        // The Ralvavex tab.

        // The News tab.

        // The Sammeln tab.

        // The Prämien and Mehr tabs.
        builder.Services.AddTransient<ViewModels.Rewards.RewardsViewModel>();
        builder.Services.AddTransient<Views.Rewards.RewardsView>();
        builder.Services.AddTransient<ViewModels.More.MoreViewModel>();
        builder.Services.AddTransient<Views.More.MoreView>();
        builder.Services.AddTransient<ViewModels.More.SettingsViewModel>();
        builder.Services.AddTransient<Views.More.SettingsView>();
        builder.Services.AddTransient<ViewModels.More.ContactViewModel>();
        builder.Services.AddTransient<Views.More.ContactView>();
        builder.Services.AddTransient<ViewModels.More.LegalViewModel>();
        builder.Services.AddTransient<Views.More.LegalView>();
        builder.Services.AddTransient<ViewModels.More.HelpViewModel>();
        builder.Services.AddTransient<Views.More.HelpView>();
        builder.Services.AddTransient<ViewModels.More.FaqViewModel>();
        builder.Services.AddTransient<Views.More.FaqView>();
        builder.Services.AddTransient<ViewModels.More.MoreAppsViewModel>();
        builder.Services.AddTransient<Views.More.MoreAppsView>();

        return builder.Build();
    }
}
