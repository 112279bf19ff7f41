/*
 * Turns one invoice transaction received through navigation into a set of visibility flags and
 * texts for its detail page. ApplyQueryAttributes reads the transaction and derives these flags
 * mainly from its Status string ("0", "1", "3", "4", "5", "9"), its item list and its error code.
 * It also edits the transaction's Comment and marks its last item before exposing it as
 * Transaction. Commands open another transaction, fetch the invoice PDF from the repository, jump
 * to the statement tab or launch mail and phone links. ShowInvoicePdfEnabled gates the PDF command
 * and is switched off while a download runs.
 */
using ELNORO.Data.Models.Ralvavex.InvoiceScan;
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Services;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using InvoiceTransaction = ELNORO.Ralvavex.Models.InvoiceScan.InvoiceTransaction;

namespace ELNORO.Ralvavex.ViewModels.InvoiceScan;

public partial class TransactionViewModel : ViewModelBase
{
    #region Private Variables

    private readonly IRepository _repository;

    #endregion

    #region Properties

    [ObservableProperty] private InvoiceTransaction? _transaction;
    /// <summary>
    /// Each change re-evaluates ShowInvoiceTappedCommand's CanExecute, so turning this off disables
    /// the PDF command until it is turned back on.
    /// </summary>
    [ObservableProperty][NotifyCanExecuteChangedFor(nameof(ShowInvoiceTappedCommand))] private bool _showInvoicePdfEnabled;

    [ObservableProperty] private bool _showProducts;
    [ObservableProperty] private bool _showProductsHeadline;
    [ObservableProperty] private bool _showNoProducts;
    [ObservableProperty] private bool _showHeadline;
    [ObservableProperty] private bool _showSplit;
    [ObservableProperty] private bool _showButton;
    [ObservableProperty] private bool _showDismissed;
    [ObservableProperty] private bool _showError;
    [ObservableProperty] private bool _showPdfVisible;

    [ObservableProperty]  private string _serviceCenterMailLink;
    [ObservableProperty]  private string _serviceCenterMail;
    [ObservableProperty]  private string _serviceCenterCallLink;
    [ObservableProperty]  private string _serviceCenterCall;
    [ObservableProperty] private string _noProductsText;

    [ObservableProperty] private InvoiceTransaction? _selectedItem;

    #endregion

    #region Constructor

    public TransactionViewModel(IRepository repository, INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
    {
        _repository = repository;
        ShowInvoicePdfEnabled = true;
        Title = "Details";

        // The scheme prefixes turn the configured address and number into links that TapLinkAsync
        // hands to the launcher.
        ServiceCenterMailLink = "mailto:" + SettingsService.ServiceCenterMail;
        ServiceCenterMail = SettingsService.ServiceCenterMail;
        ServiceCenterCallLink = "tel:" + SettingsService.ServiceCenterCall;
        ServiceCenterCall = SettingsService.ServiceCenterNr;
    }

    #endregion

    #region Public
    public override async Task AppearAsync()
    {
        if (DeviceInfo.Platform == DevicePlatform.iOS)
            await Task.Delay(SettingsService.ShortDelay);
    }

    public override void ApplyQueryAttributes(IDictionary<string, object?> query)
    {
        // This is reset before the null check, so even a null query hides the no-products text;
        // the other flags keep their earlier values in that case.
        ShowNoProducts = false;

        if (query is null) return;

        if(query.TryGetValue("Transaction", out var transaction))
        {
            if(transaction is InvoiceTransaction invoiceTransaction)
            {
                // Only status "0" gets the in-progress comment and wait text; every other status,
                // including null, gets the plain "no products" text.
                if(invoiceTransaction is {Status: "0"})
                {
                    invoiceTransaction.Comment = "In Bearbeitung";
                    NoProductsText = "Ihr Beleg befindet sich in Bearbeitung.\nWir bitten Sie noch um etwas Geduld!";
                }
                else
                    NoProductsText = "Für diesen Beleg liegen aktuell keine Produkte vor.";

                // Zum bestimmen wann Tab Bar ausgeblendet werden soll
                if (invoiceTransaction.InvoiceItems is {Count: > 0})
                    invoiceTransaction.InvoiceItems.Last().IsLast = true;
                // Starts hidden; only the PDF check further down can turn it back on.
                ShowPdfVisible = false;

                // Statuses "3", "4", "5" and "9" hide the product list and its headline. Any other
                // status, or a null one, shows both; for example, "1" shows them.
                if (invoiceTransaction.Status != null &&
                    (invoiceTransaction.Status.Equals("3") || invoiceTransaction.Status.Equals("4") ||
                     invoiceTransaction.Status.Equals("5") || invoiceTransaction.Status.Equals("9")))
                {
                    ShowProducts = false;
                    ShowProductsHeadline = false;
                }
                else
                {
                    ShowProducts = true;
                    ShowProductsHeadline = true;
                }



                // Ui Probleme unter Android bei TeamViewer (End of StreamException)

                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    // Only on Android does a null or empty item list hide the products and show
                    // the no-products text, except under status "5". On other platforms
                    // ShowNoProducts stays false from the reset above.
                    if (invoiceTransaction.InvoiceItems == null || invoiceTransaction.InvoiceItems.Count == 0)
                    {
                        if (invoiceTransaction.Status == null || !invoiceTransaction.Status.Equals("5"))
                            ShowNoProducts = true;
                        ShowProducts = false;
                    }
                }

                // Status "4" shows the headline and button. Every status other than "4" and "5"
                // hides the headline, button and split.
                if (invoiceTransaction.Status == "4")
                {
                    ShowHeadline = true;
                    ShowButton = true;
                    ShowSplit = false;
                }
                else if (invoiceTransaction.Status == "5")
                {
                    ShowHeadline = false;
                    ShowButton = false;
                    // Only status "5" shows the split section.
                    ShowSplit = true;
                }
                else
                {
                    ShowHeadline = false;
                    ShowButton = false;
                    ShowSplit = false;
                }

                ShowDismissed = invoiceTransaction.Status == "3";
                ShowError = invoiceTransaction.Status == "9";

                // Defaulting to an empty string keeps the ToLower call below from running on a
                // null.
                invoiceTransaction.ErrorCode ??= string.Empty;

                // The PDF is offered for status "1", and for status "3" unless the error code is
                // "d" in any case. For example, status "3" with code "D" stays hidden, while
                // status "3" with an empty code is shown.
                if (invoiceTransaction.Status != null &&
                    ((invoiceTransaction.Status.Equals("3") && !invoiceTransaction.ErrorCode.ToLower().Equals("d"))
                     || invoiceTransaction.Status.Equals("1")))
                {
                    ShowPdfVisible = true;
                }


                // Status "1" clears the comment, so no status text is attached to that
                // transaction.
                if (invoiceTransaction.Status == "1")
                    invoiceTransaction.Comment = null;

                // Assigned last, so the property change fires only after the comment, IsLast mark
                // and error code have been adjusted.
                Transaction = invoiceTransaction;
            }
        }

        if (!query.IsReadOnly) query.Clear();
    }

    #endregion

    #region Relay Commands

    [RelayCommand]
    private async Task GetTransactionDetailsAsync(InvoiceTransaction value)
    {
        // Clearing the selection first means picking the same item again still changes
        // SelectedItem.
        SelectedItem = null;
        // The "Transaction" key matches the one ApplyQueryAttributes reads, so the target page
        // gets the value through the same path.
        await NavigationService.NavigateToAsync("InvoiceTransaction", new ShellNavigationQueryParameters { { "Transaction", value } });
    }

    [RelayCommand(CanExecute = nameof(ShowInvoiceTappedCommandCanExecute))]
    private async Task ShowInvoiceTappedAsync()
    {
        if(Transaction == null)
            return;

        // The busy flag and the disabled command are set before the download and restored after
        // either outcome.
        IsBusy = true;
        ShowInvoicePdfEnabled = false;
        var result = await _repository.InvoicePdf(Transaction.InvoiceId);

        // A non-Ok status, null data or a zero-length array all count as failure and show the
        // alert with the service number.
        if (result.StatusCode != StatusCode.Ok || result.Data is not { Length: > 0 })
        {
            await Shell.Current.DisplayAlert("Beleg",
                "Ihr Beleg kann momentan noch nicht abgerufen werden.\n\nSollte das Problem weiterhin bestehen, melden Sie sich bitte in unserem Service Center unter " + SettingsService.ServiceCenterNr + ".", "Okay");
        }
        else
        {
            // The PDF bytes go to the viewer under the "PdfData" key.
            await NavigationService.NavigateToAsync("PdfViewer", new ShellNavigationQueryParameters { { "PdfData", result.Data } });
        }
        IsBusy = false;
        ShowInvoicePdfEnabled = true;
    }

    private bool ShowInvoiceTappedCommandCanExecute()
    {
        return ShowInvoicePdfEnabled;
    }

    [RelayCommand]
    private async Task ShowStatementTapAsync()
    {
        // This is an absolute route to the Ralvavex tab, with "Statement" passed as ActionData.
        await NavigationService.NavigateToAsync("//Tabs/Ralvavex?ActionData=Statement");
    }

    [RelayCommand]
    private async Task TapLinkAsync(string url)
    {
        // Receives the mailto: or tel: links built in the constructor, or any other URL bound to
        // it.
        await Launcher.OpenAsync(url);
    }
    #endregion
}
