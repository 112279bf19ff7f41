/*
 * Page model for the scan choice. Both commands navigate one level back and pass an ActionData
 * query value. ScanInvoice means go ahead and cancel means abort. The page below acts on that
 * value, and this model keeps no state of its own.
 */
using CommunityToolkit.Mvvm.Input;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;

namespace ELNORO.Ralvavex.ViewModels.InvoiceScan;

public partial class ScanInvoiceViewModel : ViewModelBase
{
    #region Initialization
    public ScanInvoiceViewModel(INavigationService navigationService,
                                ISettingsService settingsService) : base(navigationService, settingsService)
    {
        this.Title = "Dokumente";
    }
    #endregion

    #region Commands
    [RelayCommand]
    private async Task ScanInvoiceAsync()
    {
        await NavigationService.NavigateToAsync("../?ActionData=ScanInvoice");
    }

    [RelayCommand]
    private async Task CancelTapAsync()
    {
        await NavigationService.NavigateToAsync("../?ActionData=cancel");
    }
    #endregion
}
