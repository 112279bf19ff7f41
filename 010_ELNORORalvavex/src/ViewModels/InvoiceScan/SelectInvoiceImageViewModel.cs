/*
 * Page model for choosing an image. Both commands navigate one level back and pass an ActionData
 * query value. SelectInvoiceImage means go ahead and cancel means abort. The page below acts on
 * that value, and this model keeps no state of its own.
 */
using CommunityToolkit.Mvvm.Input;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;

namespace ELNORO.Ralvavex.ViewModels.InvoiceScan;

public partial class SelectInvoiceImageViewModel : ViewModelBase
{
    #region Initialization
    public SelectInvoiceImageViewModel(INavigationService navigationService,
                                ISettingsService settingsService) : base(navigationService, settingsService)
    {
        this.Title = "Dokumente";
    }
    #endregion

    #region Commands
    [RelayCommand]
    private async Task SelectInvoiceAsync()
    {
        await NavigationService.NavigateToAsync("../?ActionData=SelectInvoiceImage");
    }

    [RelayCommand]
    private async Task CancelTapAsync()
    {
        await NavigationService.NavigateToAsync("../?ActionData=cancel");
    }
    #endregion
}
