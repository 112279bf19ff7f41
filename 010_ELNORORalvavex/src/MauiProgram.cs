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
        builder.Services.AddTransient(sp => ViewModels.Ralvavex.RalvavexViewModel.CreateAsync(sp.GetRequiredService<IRepository>(), sp.GetRequiredService<IConnectivity>(), sp.GetRequiredService<INavigationService>(), sp.GetRequiredService<ISettingsService>()).GetAwaiter().GetResult());
        builder.Services.AddTransient<Views.Ralvavex.RalvavexView>();
        builder.Services.AddTransient<ViewModels.Ralvavex.StatementViewModel>();
        builder.Services.AddTransient<Views.Ralvavex.StatementView>();
        builder.Services.AddTransient<ViewModels.Ralvavex.TransactionViewModel>();
        builder.Services.AddTransient<Views.Ralvavex.TransactionView>();
        builder.Services.AddTransient<ViewModels.Ralvavex.CampaignsViewModel>();
        builder.Services.AddTransient<Views.Ralvavex.CampaignsView>();
        builder.Services.AddTransient<ViewModels.Ralvavex.CampaignViewModel>();
        builder.Services.AddTransient<Views.Ralvavex.CampaignView>();
        builder.Services.AddTransient<ViewModels.Ralvavex.CashbackViewModel>();
        builder.Services.AddTransient<Views.Ralvavex.CashbackView>();
        builder.Services.AddTransient<ViewModels.Ralvavex.CashbackInfoViewModel>();
        builder.Services.AddTransient<Views.Ralvavex.CashbackInfoView>();
        builder.Services.AddTransient<ViewModels.Base.PdfViewerViewModel>();
        builder.Services.AddTransient<Views.PdfViewerView>();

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
