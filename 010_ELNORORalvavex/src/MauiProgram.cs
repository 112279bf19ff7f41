/*
 * Builds the MAUI app: it hooks up the application class and the Telerik controls, then registers
 * the services, view models and pages in the dependency container and returns the built app.
 * Services are registered once and shared for the app's lifetime, while view models and pages are
 * transient. Two registrations use factories instead of plain types: one blocks on an async view
 * model creation, and one decides which constructor a page is built with.
 */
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
using Telerik.Maui.Controls.Compatibility;

namespace ELNORO.Ralvavex;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        // App here is the application class of this namespace; the cache model of the same name is
        // only aliased inside CachingService.
        builder.UseMauiApp<App>();
        // The Telerik controls (RadBusyIndicator on the campaign page) are registered with the app.
        builder.UseTelerik();

        // Services are singletons; the navigation service hands itself to every new AppShell.
        builder.Services.AddSingleton<ICachingService, CachingService>();
        // Registration order does not matter: the container builds each service when it is first
        // requested and fills its constructor then.
        builder.Services.AddSingleton<ISettingsService, SettingsService>();
        // Registered under its declared interface IConnectivity, which is the type the
        // RalvavexViewModel factory below asks for.
        builder.Services.AddSingleton(Connectivity.Current);
        builder.Services.AddSingleton<IRequestService, RequestService>();
        builder.Services.AddSingleton<ILoginService, LoginService>();
        // The badge instance is likewise registered under the declared type of Badge.Default
        // rather than under a concrete class.
        builder.Services.AddSingleton(Badge.Default);
        builder.Services.AddSingleton<IRepository, Repository>();
        // Singletons are the same objects every page and view model receives, so any state they
        // keep is shared across the whole app.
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
        // The RalvavexViewModel factory above blocks on CreateAsync with GetResult, so resolving
        // it waits on the calling thread until that call completes, and an exception from it
        // surfaces from the resolution.
        builder.Services.AddTransient<Views.Ralvavex.RalvavexView>();
        builder.Services.AddTransient<ViewModels.Ralvavex.StatementViewModel>();
        builder.Services.AddTransient<Views.Ralvavex.StatementView>();
        // Both the Ralvavex and InvoiceScan namespaces define a TransactionViewModel and a
        // TransactionView, so these registrations are fully qualified to keep them apart.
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
        builder.Services.AddTransient<ViewModels.InvoiceScan.InvoiceScanViewModel>();
        builder.Services.AddTransient<Views.InvoiceScan.InvoiceScanView>();
        builder.Services.AddTransient<ViewModels.InvoiceScan.SubmitInvoiceViewModel>();
        builder.Services.AddTransient<Views.InvoiceScan.SubmitInvoiceView>();
        builder.Services.AddTransient<ViewModels.InvoiceScan.DocumentsViewModel>();
        builder.Services.AddTransient<Views.InvoiceScan.DocumentsView>();
        builder.Services.AddTransient<ViewModels.InvoiceScan.ScanInvoiceViewModel>();
        builder.Services.AddTransient<Views.InvoiceScan.ScanInvoiceView>();
        builder.Services.AddTransient<ViewModels.InvoiceScan.SelectInvoiceViewModel>();
        builder.Services.AddTransient<Views.InvoiceScan.SelectInvoiceView>();
        builder.Services.AddTransient<ViewModels.InvoiceScan.SelectInvoiceImageViewModel>();
        builder.Services.AddTransient<Views.InvoiceScan.SelectInvoiceImageView>();
        builder.Services.AddTransient<ViewModels.InvoiceScan.DocumentsErrorViewModel>();
        builder.Services.AddTransient<Views.InvoiceScan.DocumentsErrorView>();
        builder.Services.AddTransient<ViewModels.InvoiceScan.SubmittingInvoiceViewModel>();
        builder.Services.AddTransient<Views.InvoiceScan.SubmittingInvoiceView>();
        builder.Services.AddTransient<ViewModels.InvoiceScan.SavedInvoiceScansViewModel>();
        builder.Services.AddTransient<Views.InvoiceScan.SavedInvoiceScansView>();
        builder.Services.AddTransient<ViewModels.InvoiceScan.TransactionsViewModel>();
        builder.Services.AddTransient<Views.InvoiceScan.TransactionsView>();
        builder.Services.AddTransient<ViewModels.InvoiceScan.TransactionLegendViewModel>();
        builder.Services.AddTransient<Views.InvoiceScan.TransactionLegendView>();
        // Registered by type so the factory below can request it; the routed TransactionView is
        // then always built through the constructor that takes this view model.
        builder.Services.AddTransient<ViewModels.InvoiceScan.TransactionViewModel>();
        // TransactionView has a second constructor (TransactionsViewModel) that DI could fill as well:
        // the routed page is built with its own view model.
        builder.Services.AddTransient(sp => new Views.InvoiceScan.TransactionView(sp.GetRequiredService<ViewModels.InvoiceScan.TransactionViewModel>()));
        // A new ImageViewModel is created on every resolution, so an image page never sees the
        // state of an earlier one.
        builder.Services.AddTransient<ViewModels.Base.ImageViewModel>();
        builder.Services.AddTransient<Views.InvoiceScan.ImageView>();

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

        // Building creates the service provider; the type registrations above are constructed only
        // when first requested from it.
        return builder.Build();
    }
}
