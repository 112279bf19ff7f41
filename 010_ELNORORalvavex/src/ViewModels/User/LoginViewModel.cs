/*
 * Signs the user in with card number and password. LoginTappedAsync checks the entries, the busy
 * state and connectivity, then calls UpdateTokenAndUser and acts on its result. A valid token is
 * announced as a LoginMessage, while a reset password or wrong credentials are reported in an
 * alert. The remaining commands open the password reset and registration pages through
 * IOpenUrlService.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ELNORO.Ralvavex.Messages;
using ELNORO.Ralvavex.Services.Login;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.OpenUrl;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;

namespace ELNORO.Ralvavex.ViewModels.User;

public partial class LoginViewModel : ViewModelBase
{
    private readonly ILoginService _loginService;
    private readonly IOpenUrlService _openUrlService;
    private readonly IConnectivity _connectivity;

    [ObservableProperty]
    private string _userName;

    [ObservableProperty]
    private string _password;

    public string PlaceholderUserName => "Kartennummer";
    public string PlaceholderPassword => "Passwort";
    public string ButtonTextLogin => "Anmelden";
    public string ButtonTextForgot => "Passwort vergessen?";
    public string ButtonTextSignOn => "Noch nicht registriert? Jetzt registrieren";
    public string DescriptionText => "Melden Sie sich mit Ihrer Kartennummer und dem Passwort Ihres Kundenkontos an.";

    public LoginViewModel(ILoginService loginService, IOpenUrlService openUrlService, IConnectivity connectivity,
        INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
    {
        _loginService = loginService;
        _openUrlService = openUrlService;
        _connectivity = connectivity;
        Title = "Anmeldung";
        // The card number from the login service prefills the field; the password must always be
        // typed again.
        UserName = loginService.UserName;
    }

    [RelayCommand]
    private async Task LoginTappedAsync()
    {
        // Checked before the busy and connectivity guards, so empty fields get the alert even
        // while a login runs.
        if (string.IsNullOrWhiteSpace(UserName) || string.IsNullOrWhiteSpace(Password))
        {
            await Shell.Current.DisplayAlert("Anmeldung", "Bitte geben Sie Ihre Kartennummer und Ihr Passwort ein.", "OK");
            return;
        }

        if (IsBusy || !await CheckConnectivity(_connectivity))
            return;

        IsBusy = true;
        try
        {
            // Only the card number is trimmed; the password is sent exactly as typed, spaces
            // included.
            var result = await _loginService.UpdateTokenAndUser(UserName.Trim(), Password);
            if (result.TokenValid)
            {
                // The view model navigates nowhere itself; what follows a login is left to the
                // recipients of LoginMessage, which carries this class name as sender.
                WeakReferenceMessenger.Default.Send(new LoginMessage(nameof(LoginViewModel)));
            }
            else if (result.PasswordReset)
            {
                // Nothing is stored for a reset account yet, so the user is told here rather than
                // sent to the status page, which needs a stored login.
                await Shell.Current.DisplayAlert("Anmeldung", "Ihr Passwort wurde zurückgesetzt. Bitte vergeben Sie auf der Webseite ein neues Passwort.", "OK");
            }
            else
            {
                // Every result that is neither a valid token nor a reset password gets this alert.
                await Shell.Current.DisplayAlert("Anmeldung fehlgeschlagen", "Kartennummer oder Passwort sind nicht korrekt. Bitte versuchen Sie es erneut.", "OK");
            }
        }
        finally
        {
            IsBusy = false;
        }
    }

    [RelayCommand]
    private Task ForgottenTappedAsync() => _openUrlService.OpenUrl(Services.Settings.SettingsService.PasswordResetUrl);

    [RelayCommand]
    private Task SignOnTappedAsync() => _openUrlService.OpenUrl(Services.Settings.SettingsService.RegisterUrl);
}
