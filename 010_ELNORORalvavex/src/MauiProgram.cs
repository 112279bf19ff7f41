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
        builder.Services.AddTransient<ViewModels.News.NewsListViewModel>();
        builder.Services.AddTransient<Views.News.NewsListView>();
        builder.Services.AddTransient<ViewModels.News.NewsItemViewModel>();
        builder.Services.AddTransient<Views.News.NewsItemView>();
        builder.Services.AddTransient<ViewModels.News.VideoViewModel>();
        builder.Services.AddTransient<Views.News.VideoView>();
        builder.Services.AddTransient<ViewModels.AppNewsViewModel>();
        builder.Services.AddTransient<Views.AppNewsView>();

        // The Sammeln tab.

        // The Prämien and Mehr tabs.

        return builder.Build();
    }
}
