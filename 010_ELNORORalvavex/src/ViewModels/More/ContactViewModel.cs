/*
 * Backs a contact screen: it shows the stored user's name, email and phone, sends a free-text
 * request to the service through the repository, and opens the phone dialer for the service
 * center. AppearAsync fills the contact fields, and shows placeholders until a user is available.
 * IsBusy is raised for the length of a send, and SendCommand cannot run while it is set.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using ELNORO.Data.Models.Support;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;

namespace ELNORO.Ralvavex.ViewModels.More;

public partial class ContactViewModel : ViewModelBase
{
    /// <summary>
    /// Each change of IsBusy raises CanExecuteChanged on SendCommand, so SendCanExecute is re-read
    /// and the send button turns off during a send and back on after it.
    /// </summary>
    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(SendCommand))]
    private bool _isBusy;

    [ObservableProperty] 
    [NotNull] [AllowNull]
    private string _contactNameEmail;

    [ObservableProperty] 
    [NotNull] [AllowNull]
    private string _contactPhone;

    [ObservableProperty] 
    [NotNull] [AllowNull]
    private string _input;

    [ObservableProperty] 
    [NotNull] [AllowNull]
    private string _serviceCenterNumberText;

    [ObservableProperty] 
    private bool _sendStatus;

    private readonly IRepository _repository;

    public ContactViewModel(IRepository repository, INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
    {
        _repository = repository;
        Title = "Kontakt";
        // The number shown comes from ServiceCenterNr, but CallAsync dials ServiceCenterCall. The
        // displayed text and the dialed number are two separate settings.
        ServiceCenterNumberText = SettingsService.ServiceCenterNr;
    }

    [RelayCommand(CanExecute = nameof(SendCanExecute))]
    private async Task SendAsync()
    {
        // Set before the first await, so the command is disabled while the request and the alert
        // are pending. It is cleared again at the end of the method.
        IsBusy = true;

        // Empty or whitespace-only input is never sent. The user only gets a prompt to describe
        // their request.
        if (!string.IsNullOrWhiteSpace(Input))
        {
            // Combines the stored user profile with the device model, the platform followed by its
            // version, and the app version. All of it goes into one request record.
            Activity activity = new()
            {
                CardNum = SettingsService.User.CardNum,
                Channel = SettingsService.AppType,
                ContactId = SettingsService.User.FokusKundeId,
                Device = DeviceInfo.Model,
                Email = SettingsService.User.Email,
                FirstName = SettingsService.User.FirstName,
                LastName = SettingsService.User.LastName,
                OperatingSystem = $"{DeviceInfo.Platform} {DeviceInfo.Version}",
                PhoneNum = SettingsService.User.Phone,
                Request = Input,
                RequestType = SettingsService.ServiceRequestType,
                Topic = SettingsService.ServiceRequestTopic,
                AppVersion = AppInfo.Current.VersionString
            };

            ActivityCreateResult data = await _repository.ActivityCreate(activity);

            // SendStatus follows the repository result. The input is cleared only on success, so a
            // failed request can be sent again without retyping it.
            SendStatus = data.Result;
            if (data.Result)
            {
                Input = string.Empty;
            }

            // The text returned by the repository is shown whether the send succeeded or failed.
            await Shell.Current.DisplayAlert("Kontakt", data.Text, "Ok");
        }
        else
        {
            await Shell.Current.DisplayAlert("Kontakt", "Bitte geben Sie Ihr Anliegen an", "Ok");
        }
        IsBusy = false;
    }

    [RelayCommand]
    private async Task CallAsync()
    {
        // Builds a tel: URI, which the launcher passes to the system dialer.
        await Launcher.OpenAsync(new Uri("tel:" + SettingsService.ServiceCenterCall));
    }

    public override async Task AppearAsync()
    {
        // Flackern verhindert
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            await Task.Delay(SettingsService.LongDelay);
        }

        // If a cached user exists, the fields are filled at once. If not, placeholders are shown
        // and a fresh user is fetched.
        if (_repository.GetUser()?.Value != null)
        {
            UpdateData();
        }
        else
        {
            ContactNameEmail = "Name: i.A.";
            ContactPhone = "Kartennummer:  i.A.";
            // UpdateData reads SettingsService.User, not the returned value. A non-null result is
            // used only as the signal to refresh the fields.
            if (await _repository.GetUpdatedUser() != null)
            {
                UpdateData();
            }
        }
    }

    private void UpdateData()
    {
        // Produces two lines of text: first and last name, then the email.
        ContactNameEmail = $"{SettingsService.User.FirstName} {SettingsService.User.LastName}\n{SettingsService.User.Email}";
        ContactPhone = "Tel.: " + SettingsService.User.Phone;
    }

    private bool SendCanExecute() => !IsBusy;
}
