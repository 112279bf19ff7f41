/*
 * Turns the stored user's status flags into one explanatory text and up to three buttons.
 * AppearAsync picks the first matching case in a fixed order: password reset, invalid token, lock,
 * missing registration, then unconfirmed terms. It passes Show a text plus three optional button
 * entries. Show fills the bound text and visibility properties and keeps each button's action in
 * _buttonActions, which the three tap commands then run. The page is rebuilt from
 * SettingsService.User on every appearance.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.OpenUrl;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;

namespace ELNORO.Ralvavex.ViewModels.User;

/// <summary>
/// Explains the status flags of the stored user and offers up to three ways on.
/// </summary>
public partial class StatusViewModel : ViewModelBase
{
    private const string PortalUrl = "https://portal.example/Kundenbereich";

    private readonly IOpenUrlService _openUrlService;
    /// <summary>
    /// Slot i holds the action of button i+1; a null slot makes its tap command complete without
    /// doing anything.
    /// </summary>
    private readonly Func<Task>?[] _buttonActions = new Func<Task>?[3];

    [ObservableProperty] private string _descriptionText;
    [ObservableProperty] private string _descriptionLinkText;
    [ObservableProperty] private string _button01Text;
    [ObservableProperty] private string _button01DescriptionText;
    [ObservableProperty] private bool _button01Visible;
    [ObservableProperty] private string _button02Text;
    [ObservableProperty] private string _button02DescriptionText;
    [ObservableProperty] private bool _button02Visible;
    [ObservableProperty] private string _button03Text;
    [ObservableProperty] private string _button03DescriptionText;
    [ObservableProperty] private bool _button03Visible;

    /// <summary>
    /// The shown number and the dialled number come from separate settings, ServiceCenterNr and
    /// ServiceCenterCall.
    /// </summary>
    public string ServiceCenterNumberText => $"Service-Center: {SettingsService.ServiceCenterNr}";

    public StatusViewModel(IOpenUrlService openUrlService, INavigationService navigationService, ISettingsService settingsService)
        : base(navigationService, settingsService)
    {
        _openUrlService = openUrlService;
        Title = "Status";
    }

    public override Task AppearAsync()
    {
        // A missing user or status list counts as no flags and ends in the no-notice case.
        var status = SettingsService.User?.Status ?? [];
        // Shared button entries; the login entry is offered in every case.
        var login = ("Erneut anmelden", "Melden Sie sich mit Ihren Zugangsdaten erneut an.", (Func<Task>)(() => NavigationService.NavigateToAsync("User/Login")));
        var portal = ("Zum Kundenportal", "Im Kundenportal können Sie Ihre Daten und Zustimmungen verwalten.", (Func<Task>)(() => _openUrlService.OpenUrl(PortalUrl)));

        // The order of the checks sets the priority: a user flagged both InvalidToken and
        // AgbNotConfirmed sees only the invalid-login text.
        if (status.Contains(UserStatus.PasswordReset))
        {
            Show("Ihr Passwort wurde zurückgesetzt. Bitte vergeben Sie auf der Webseite ein neues Passwort und hinterlegen Sie es anschließend hier in der App.",
                ("Passwort aktualisieren", "Sie haben auf der Webseite ein neues Passwort vergeben?", () => NavigationService.NavigateToAsync("User/UpdatePassword")),
                ("Neues Passwort vergeben", null, () => _openUrlService.OpenUrl(Services.Settings.SettingsService.PasswordResetUrl)),
                login);
        }
        else if (status.Contains(UserStatus.InvalidToken))
        {
            Show("Ihre Anmeldung ist nicht mehr gültig. Bitte melden Sie sich erneut an.", login, null, null);
        }
        else if (status.Contains(UserStatus.CpLock) || status.Contains(UserStatus.RalvavexLock))
        {
            Show("Ihr Konto ist gesperrt. Bitte wenden Sie sich an das Service-Center.", login, null, null);
        }
        else if (status.Contains(UserStatus.Unregistered) || status.Contains(UserStatus.NoRalvavex) || status.Contains(UserStatus.NoRalvavexEarn))
        {
            Show("Sie sind noch nicht für Ralvavex angemeldet. Die Anmeldung ist im Kundenportal möglich.",
                ("Jetzt registrieren", null, () => _openUrlService.OpenUrl(Services.Settings.SettingsService.RegisterUrl)), login, null);
        }
        else if (status.Contains(UserStatus.AgbNotConfirmed) || status.Contains(UserStatus.RalvavexAgbNotConfirmed) || status.Contains(UserStatus.PrivacyNotConfirmed))
        {
            Show("Sie haben die Teilnahmebedingungen oder die Datenschutzerklärung noch nicht bestätigt. Bitte holen Sie dies im Kundenportal nach.", portal, login, null);
        }
        else
        {
            // No known flag, including an empty list, still leaves the login button.
            Show("Für Ihr Konto liegt kein Hinweis vor.", login, null, null);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Expects exactly three entries, as every caller passes, because indexes 0 to 2 are read and
    /// fewer would throw. A null entry hides its button and clears its texts.
    /// </summary>
    private void Show(string description, params (string Text, string? Description, Func<Task> Action)?[] buttons)
    {
        DescriptionText = description;
        DescriptionLinkText = "Bei Fragen hilft Ihnen das Service-Center gerne weiter.";

        // A button shown with a null Description, such as "Neues Passwort vergeben", gets a null
        // description text.
        Button01Text = buttons[0]?.Text; Button01DescriptionText = buttons[0]?.Description; Button01Visible = buttons[0] != null;
        Button02Text = buttons[1]?.Text; Button02DescriptionText = buttons[1]?.Description; Button02Visible = buttons[1] != null;
        Button03Text = buttons[2]?.Text; Button03DescriptionText = buttons[2]?.Description; Button03Visible = buttons[2] != null;

        // Every slot is overwritten, so an action from an earlier appearance never survives behind
        // a hidden button.
        for (var i = 0; i < 3; i++)
            _buttonActions[i] = buttons[i]?.Action;
    }

    [RelayCommand]
    private Task Button01TappedAsync() => _buttonActions[0]?.Invoke() ?? Task.CompletedTask;

    [RelayCommand]
    private Task Button02TappedAsync() => _buttonActions[1]?.Invoke() ?? Task.CompletedTask;

    [RelayCommand]
    private Task Button03TappedAsync() => _buttonActions[2]?.Invoke() ?? Task.CompletedTask;

    /// <summary>
    /// The tel: scheme hands the number to the device's dialler.
    /// </summary>
    [RelayCommand]
    private Task CallTappedAsync() => Launcher.OpenAsync($"tel:{SettingsService.ServiceCenterCall}");
}
