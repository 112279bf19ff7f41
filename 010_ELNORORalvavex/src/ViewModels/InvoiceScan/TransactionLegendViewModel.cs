/*
 * A page model for the transaction legend that adds nothing to the navigation and settings
 * services of its base class.
 */
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;

namespace ELNORO.Ralvavex.ViewModels.InvoiceScan;

public class TransactionLegendViewModel : ViewModelBase
{
    public TransactionLegendViewModel(INavigationService navigationService, ISettingsService settingsService) : base(
        navigationService, settingsService)
    {
    }
}
