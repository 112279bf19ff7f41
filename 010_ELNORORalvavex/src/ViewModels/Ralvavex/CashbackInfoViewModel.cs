/*
 * Backs an information page for cashback, with a single command that opens the cashback terms PDF
 * in the PdfViewer route.
 */
using CommunityToolkit.Mvvm.Input;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;

namespace ELNORO.Ralvavex.ViewModels.Ralvavex;

public partial class CashbackInfoViewModel : ViewModelBase
{
    public CashbackInfoViewModel(INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
    {
        Title = "Information";
    }

    /// <summary>
    /// Passes the terms URL from SettingsService as the "PdfUrl" navigation parameter.
    /// </summary>
    [RelayCommand]
    private async Task ShowTermsAsync()
    {
        await NavigationService.NavigateToAsync("PdfViewer", new ShellNavigationQueryParameters
        {
            {"PdfUrl", ELNORO.Ralvavex.Services.Settings.SettingsService.CashbackTermsUrl}
        });
    }
}
