/*
 * A shell that registers routes for the detail pages before its XAML loads, then has the
 * navigation service initialize once a platform handler is attached. The route strings are grouped
 * by the tab their pages belong to, and other code navigates to a page by passing one of these
 * strings.
 */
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

        // Routes are registered before InitializeComponent so that they exist when the shell
        // content is built. Routing.RegisterRoute is static, so these routes apply to the whole
        // app.
        InitializeRouting();

        InitializeComponent();
    }

    /// <summary>
    /// Because this override is async void, no caller can observe an exception from
    /// InitializeAsync. Handler becomes null when the shell is detached, and the check stops
    /// initialization from running in that case.
    /// </summary>
    protected override async void OnHandlerChanged()
    {
        base.OnHandlerChanged();

        if (Handler != null)
        {
            await _navigationService.InitializeAsync();
        }
    }

    /// <summary>
    /// Passes navigation straight to the base class without changing it.
    /// </summary>
    protected override void OnNavigating(ShellNavigatingEventArgs args)
    {
        base.OnNavigating(args);
    }

    private static void InitializeRouting()
    {
        // User pages are reached only through these routes and have no tab of their own.
        Routing.RegisterRoute("User/Login", typeof(Views.User.LoginView));
        Routing.RegisterRoute("User/Status", typeof(Views.User.StatusView));
        Routing.RegisterRoute("User/UpdatePassword", typeof(Views.User.UpdatePasswordView));

        // The Ralvavex tab.
        Routing.RegisterRoute("Statement", typeof(Views.Ralvavex.StatementView));
        Routing.RegisterRoute("Transaction", typeof(Views.Ralvavex.TransactionView));
        Routing.RegisterRoute("Campaigns", typeof(Views.Ralvavex.CampaignsView));
        Routing.RegisterRoute("Campaign", typeof(Views.Ralvavex.CampaignView));
        Routing.RegisterRoute("Cashback", typeof(Views.Ralvavex.CashbackView));
        // Unlike the neighbouring routes, this route string keeps the View suffix, so callers must
        // use it exactly as written.
        Routing.RegisterRoute("CashbackInfoView", typeof(Views.Ralvavex.CashbackInfoView));
        Routing.RegisterRoute("PdfViewer", typeof(Views.PdfViewerView));

        // The News tab.
        Routing.RegisterRoute("NewsItem", typeof(Views.News.NewsItemView));
        Routing.RegisterRoute("Video", typeof(Views.News.VideoView));
        Routing.RegisterRoute("AppNews", typeof(Views.AppNewsView));

        // The Sammeln tab.
        Routing.RegisterRoute("SavedInvoiceScans", typeof(Views.InvoiceScan.SavedInvoiceScansView));
        // The InvoiceScan transaction pages use the Invoice prefix, which keeps them apart from
        // the Ralvavex Transaction route.
        Routing.RegisterRoute("InvoiceTransactions", typeof(Views.InvoiceScan.TransactionsView));
        Routing.RegisterRoute("InvoiceTransaction", typeof(Views.InvoiceScan.TransactionView));
        Routing.RegisterRoute("TransactionLegend", typeof(Views.InvoiceScan.TransactionLegendView));
        Routing.RegisterRoute("SubmitInvoice", typeof(Views.InvoiceScan.SubmitInvoiceView));
        Routing.RegisterRoute("InvoiceDocuments", typeof(Views.InvoiceScan.DocumentsView));
        Routing.RegisterRoute("SubmittingInvoice", typeof(Views.InvoiceScan.SubmittingInvoiceView));
        Routing.RegisterRoute("DocumentsError", typeof(Views.InvoiceScan.DocumentsErrorView));
        Routing.RegisterRoute("ScanInvoice", typeof(Views.InvoiceScan.ScanInvoiceView));
        Routing.RegisterRoute("SelectInvoice", typeof(Views.InvoiceScan.SelectInvoiceView));
        Routing.RegisterRoute("SelectInvoiceImage", typeof(Views.InvoiceScan.SelectInvoiceImageView));
        // The route name ImageViewer differs from the type name ImageView, and navigation must use
        // the route string.
        Routing.RegisterRoute("ImageViewer", typeof(Views.InvoiceScan.ImageView));

        // The Prämien and Mehr tabs.
        Routing.RegisterRoute("Settings", typeof(Views.More.SettingsView));
        Routing.RegisterRoute("Contact", typeof(Views.More.ContactView));
        Routing.RegisterRoute("Legal", typeof(Views.More.LegalView));
        Routing.RegisterRoute("Help", typeof(Views.More.HelpView));
        Routing.RegisterRoute("FAQ", typeof(Views.More.FaqView));
        Routing.RegisterRoute("MoreApps", typeof(Views.More.MoreAppsView));
    }
}
