/*
 * Stores a new password for the already saved card number once the platform accepts it.
 * ChangePasswordAsync signs in again through UpdateTokenAndUser with the stored UserName and the
 * typed password, and announces success as a LoginMessage. A refusal shows an alert and keeps the
 * page open.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ELNORO.Ralvavex.Messages;
using ELNORO.Ralvavex.Services.Login;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;

namespace ELNORO.Ralvavex.ViewModels.User;

public partial class UpdatePasswordViewModel : ViewModelBase
{
    private readonly ILoginService _loginService;

    [ObservableProperty]
    private string _password;

    public UpdatePasswordViewModel(ILoginService loginService, INavigationService navigationService, ISettingsService settingsService)
        : base(navigationService, settingsService)
    {
        _loginService = loginService;
        Title = "Passwort aktualisieren";
    }

    /// <summary>
    /// The new password is stored for the saved card number only once the platform accepts it.
    /// </summary>
    [RelayCommand]
    private async Task ChangePasswordAsync()
    {
        // An empty entry or a running request ends the command silently, with no alert.
        if (string.IsNullOrWhiteSpace(Password) || IsBusy)
            return;

        IsBusy = true;
        try
        {
            // The stored card number is sent untrimmed, unlike on the login page, which trims what
            // was typed.
            var result = await _loginService.UpdateTokenAndUser(_loginService.UserName, Password);
            if (result.TokenValid)
            {
                WeakReferenceMessenger.Default.Send(new LoginMessage(nameof(UpdatePasswordViewModel)));
            }
            else
            {
                await Shell.Current.DisplayAlert("Passwort aktualisieren", "Das Passwort wurde nicht angenommen. Bitte prüfen Sie Ihre Eingabe.", "OK");
            }
        }
        finally
        {
            IsBusy = false;
        }
    }

    [RelayCommand]
    private Task CancelAsync() => NavigationService.PopAsync();
}
