/*
 * Backs an error page for document scanning. The error message arrives through Shell navigation as
 * the ErrorText query parameter. The constructor fills the service-center contact texts and link
 * strings from settings. The view binds these strings, passes a tapped link to the launch command,
 * and closes through the navigation service.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using ELNORO.Ralvavex.ViewModels.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace ELNORO.Ralvavex.ViewModels.InvoiceScan
{
    /// <summary>
    /// Document Error View Model
    /// </summary>
    [QueryProperty(nameof(ErrorText), nameof(ErrorText))]
    public partial class DocumentsErrorViewModel : ViewModelBase
    {
        #region Observable Properties

        [ObservableProperty]
        private string _serviceCenterMailLink;

        [ObservableProperty]
        private string _serviceCenterMail;

        [ObservableProperty]
        private string _serviceCenterCallLink;

        [ObservableProperty]
        private string _serviceCenterCall;

        [ObservableProperty]
        private string _errorText;

        #endregion // Observable Properties

        #region Command Methods
        [RelayCommand]
        private async Task TapLinkAsync(string url) => await Launcher.OpenAsync(url);

        [RelayCommand]
        private async Task CloseTappedAsync() => await NavigationService.NavigateToAsync("../?ActionData=null");
        #endregion // Command Methods

        #region Constructor
        /// <summary>
        /// Document Error View Model constructor
        /// </summary>
        public DocumentsErrorViewModel(
            Services.Navigation.INavigationService navigationService,
            Services.Settings.ISettingsService settingsService)
            : base(navigationService, settingsService)
        {
            // Prefixing the scheme turns the plain address into a link that TapLinkAsync can
            // launch.
            ServiceCenterMailLink = "mailto:" + SettingsService.ServiceCenterMail;
            ServiceCenterMail = SettingsService.ServiceCenterMail;
            ServiceCenterCallLink = "tel:" + SettingsService.ServiceCenterCall;
            ServiceCenterCall = SettingsService.ServiceCenterNr;
        }
        #endregion // Constructor
    }
}
