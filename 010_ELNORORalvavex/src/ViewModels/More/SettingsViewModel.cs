/*
 * Backs the settings page, showing the user's name, card number and app version, the theme choice
 * and the push-notification state. It also offers logout, password change and a jump to the system
 * settings for this app. AppearAsync selects the saved theme, reads the notification permission
 * and fills the user fields from the cached user, or from a freshly fetched user when none is
 * cached. Choosing a theme writes SettingsService.AppTheme, and on Android the ThemeChangedMessage
 * then pops back with ActionData=Settings so MoreViewModel opens this page again. ResumeMessage
 * re-reads the permission when the app returns from the system settings.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Plugin.Firebase.CloudMessaging;
using ELNORO.Ralvavex.Classes;
using ELNORO.Ralvavex.Messages;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Services.Login;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;

namespace ELNORO.Ralvavex.ViewModels.More;

public partial class SettingsViewModel : Base.ViewModelBase
{
    [ObservableProperty]
    private bool _isBusy;

    /// <summary>
    /// List of colors
    /// </summary>
    [ObservableProperty]
    private List<Theme> _themes;

    /// <summary>
    /// Is push notification enabled?
    /// </summary>
    [ObservableProperty]
    private bool _pushEnabled;

    /// <summary>
    /// Currently selected color
    /// </summary>
    [ObservableProperty]
    private Theme _selectedItem;

    /// <summary>
    /// Index of the selected color
    /// </summary>
    [ObservableProperty]
    private int _selectedIndex;

    /// <summary>
    /// first and last name 
    /// </summary>
    [ObservableProperty]
    private string _userName;

    /// <summary>
    /// cardnumber
    /// </summary>
    [ObservableProperty]
    private string _cardNum;

    [ObservableProperty]
    private string _version;
    
    private readonly ILoginService _loginService;
    private readonly IRepository _repository;

    /// <summary>
    /// Shows the push section only where Firebase cloud messaging is supported on this device.
    /// </summary>
    [ObservableProperty] 
    private bool _showPushConfig = CrossFirebaseCloudMessaging.IsSupported;

    public SettingsViewModel(IRepository repository, ILoginService loginService, INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
    {
        _loginService = loginService;
        _repository = repository;

        Title = "Mehr";
        // SelectedIndex is later found in this same list by IndexOf, so a saved theme is only
        // matched if it equals one of these entries.
        Themes = Theme.AvailableThemes;
        Version = $"Ralvavex Version: {AppInfo.VersionString}";

        // Color is only available on Android
        if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            WeakReferenceMessenger.Default.Register<ThemeChangedMessage>(this, async (_, _) =>
            {
                await NavigationService.NavigateToAsync("../?ActionData=Settings", null);
            });
        }

        // When we come back from the app-settings, update the state
        WeakReferenceMessenger.Default.Register<ResumeMessage>(this, (sender, args) =>
        {
            // If messaging is unsupported, the && skips the permission check and PushEnabled
            // becomes false. Otherwise it is true only for PermissionStatus.Granted.
            PushEnabled = CrossFirebaseCloudMessaging.IsSupported && Permissions.CheckStatusAsync<NotificationPermission>().Result == PermissionStatus.Granted;
        });
    }

    public override async Task AppearAsync()
    {
        // We wait for iOs because otherwise settings are not available.
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            await Task.Delay(SettingsService.ShortDelay);
        }

        // IndexOf gives -1 when the saved theme is not in Themes, in which case no entry is
        // matched.
        SelectedIndex = Themes.IndexOf(SettingsService.AppTheme);
        PushEnabled = CrossFirebaseCloudMessaging.IsSupported && Permissions.CheckStatusAsync<NotificationPermission>().Result == PermissionStatus.Granted;
        
        // A cached user with a value fills the fields at once. Otherwise placeholders are shown
        // and an updated user is fetched.
        if (_repository.GetUser()?.Value != null)
        {
            UpdateData();
        }
        else
        {
            // These placeholders stay on screen if the fetch below returns null.
            UserName = "Name: i.A.";
            CardNum = "Kartennummer:  i.A.";
            
            if (await _repository.GetUpdatedUser() != null)
            {
                UpdateData();
            }
        }
    }

    private void UpdateData()
    {
        // Reads SettingsService.User rather than the repository result, so it relies on that user
        // being available there whenever it is called.
        UserName = $"{SettingsService.User.FirstName} {SettingsService.User.LastName}";
        // A missing card number is shown as an empty string.
        CardNum = SettingsService.User.CardNum ?? "";
    }

    /// <summary>
    /// Is called when a new theme is selected
    /// </summary>
    partial void OnSelectedItemChanged(Theme value)
    {
        // Each change of SelectedItem, including one made through binding, is stored straight
        // away.
        SettingsService.AppTheme = value;
    }

    [RelayCommand]
    private Task LogoutAsync()
    {
        // IsBusy is true only while the synchronous Logout call runs.
        IsBusy = true;
        _loginService.Logout();
        IsBusy = false;
        return Task.CompletedTask;
    }

    [RelayCommand]
    private Task GoToSettingsAsync()
    {
        // Opens the system settings page for this app; the ResumeMessage handler refreshes
        // PushEnabled when the user comes back.
        AppInfo.ShowSettingsUI();
        return Task.CompletedTask;
    }

    [RelayCommand]
    private async Task ChangePasswordAsync()
    {
        await NavigationService.NavigateToAsync("User/UpdatePassword", null);
    }
}
