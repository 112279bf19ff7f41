/*
 * Page model for choosing an invoice. Both commands navigate one level back and pass an ActionData
 * query value. SelectInvoice means go ahead and cancel means abort. The page below acts on that
 * value, and this model keeps no state of its own.
 */
using CommunityToolkit.Mvvm.Input;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;

namespace ELNORO.Ralvavex.ViewModels.InvoiceScan;

public partial class SelectInvoiceViewModel : ViewModelBase
{
    #region Initialization
    public SelectInvoiceViewModel(INavigationService navigationService,
                                ISettingsService settingsService) : base(navigationService, settingsService)
    {
        this.Title = "Dokumente";
    }
    #endregion

    #region Commands
    [RelayCommand]
    private async Task SelectInvoiceAsync()
    {
        await NavigationService.NavigateToAsync("../?ActionData=SelectInvoice");
    }

    [RelayCommand]
    private async Task CancelTapAsync()
    {
        await NavigationService.NavigateToAsync("../?ActionData=cancel");
    }
    #endregion
}
