/*
 * Shows one campaign as generated HTML and handles links activated in that HTML, either submitting
 * a participation or opening an external address. AppearAsync rebuilds the HTML from CampaignItem,
 * which Shell navigation supplies. The participate button carries a marker in its URL, and
 * WebNavigate watches for it. On that marker, a cashback campaign first has its form values
 * checked and is then sent through Cashback; any other campaign is sent through CampaignCode with
 * its code. Both submission paths check platform status first, store the returned joined campaign
 * through the repository, and then navigate back.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ELNORO.Ralvavex.Classes;
using ELNORO.Ralvavex.Models.Ralvavex;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;
using ELNORO.Data.Models.Ralvavex;
using ELNORO.Data.Models.Support;

namespace ELNORO.Ralvavex.ViewModels.Ralvavex
{
    [QueryProperty(nameof(CampaignItem), "Campaign")]
    public partial class CampaignViewModel : ViewModelBase
    {
        /// <summary>
        /// Filled from the "Campaign" query parameter; UpdateModel and WebNavigate read it without
        /// a null check.
        /// </summary>
        [ObservableProperty] private Campaign _campaignItem;
        /// <summary>
        /// Complete HTML document rebuilt by UpdateModel on each appearance.
        /// </summary>
        [ObservableProperty] private string _campaignHtml;

        private readonly IRepository _repository;

        public CampaignViewModel(IRepository repository, INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
        {
            _repository = repository;
            Title = "Ralvavex Aktion";
        }

        /// <summary>
        /// Rebuilds the HTML each time the page appears, so changes to CampaignItem since the last
        /// visit show up.
        /// </summary>
        public override Task AppearAsync()
        {
            UpdateModel();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The url, account holder, IBAN and check values come from outside this class. The url is
        /// compared against the participate button's marker added by UpdateModel.
        /// </summary>
        public async void WebNavigate(string url, string accountHolder, string iban, bool check)
        {
            if (url.Contains("#participateaction"))
            {
                // Only cashback campaigns need the bank form; other campaigns take the campaign
                // code path.
                if (CampaignItem.CashBack)
                {
                    var ibanOk = false;
                    // All three checks run before any message is shown, so every failed field adds
                    // its own line to errorText.
                    var accountHolderOk = !string.IsNullOrEmpty(accountHolder);
                    var errorText = string.Empty;

                    if (!string.IsNullOrEmpty(iban))
                    {
                        // Spaces are removed only for validation. Cashback receives the IBAN
                        // exactly as entered.
                        var compactIban = iban.Replace(" ", "");
                        // The length check comes before Substring so that a one-character input
                        // cannot throw. The prefix test ignores case. The checksum runs only once
                        // the length is exactly 22, which ValidateIbanChecksum depends on.
                        if (!string.IsNullOrEmpty(compactIban) && compactIban.Length >= 2 && compactIban.Substring(0, 2).ToUpper().Equals("DE") && compactIban.Length == 22 && ValidateIbanChecksum(compactIban))
                        {
                            ibanOk = true;
                        }
                    }

                    if (!accountHolderOk)
                    {
                        errorText += "\nBitte geben Sie einen Kontoinhaber an.\n";
                    }
                    if (!ibanOk)
                    {
                        errorText += "\nBitte überprüfen Sie Ihre eingegebene IBAN.\n";
                    }
                    if (!check)
                    {
                        errorText += "\nBitte bestätigen Sie Ihre Angaben.\n";
                    }

                    // An empty errorText means the account holder is present, the IBAN is valid
                    // and the box is ticked.
                    if (!string.IsNullOrEmpty(errorText))
                    {
                        await Shell.Current.DisplayAlert("Cashback Aktion", errorText, "Okay");
                    }
                    else
                    {
                        // The call is not awaited, so WebNavigate returns while the submission is
                        // still running. Cashback catches its own exceptions.
                        _ = Cashback(accountHolder, iban, CampaignItem.Id, CampaignItem.CashBackId, CampaignItem.End);
                    }
                }
                else
                {
                    // The call is not awaited either. CampaignCode shows its own dialogs and
                    // handles navigation itself.
                    _ = CampaignCode(CampaignItem.Id, CampaignItem.Code, CampaignItem.End);
                }
            }
            else
            {
                // Links that are not the participate marker open outside the app, but only when
                // they are absolute URIs with a non-file scheme. Anything else is ignored.
                if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
                {
                    if (uri.Scheme != Uri.UriSchemeFile)
                    {
                        _ = Launcher.OpenAsync(url);
                    }
                }
            }
        }

        private void UpdateModel()
        {
            try
            {
                // The string is reset first because every following step appends to it.
                CampaignHtml = "";
                if (!string.IsNullOrEmpty(CampaignItem.Name))
                {
                    CampaignHtml += $"<h1 class=\"header\">{CampaignItem.Name}</h1>";
                }
                // Strips target="_blank" attributes from the campaign description before it is
                // appended.
                CampaignHtml += CampaignItem.Description.Replace("target=\"_blank\"", "");

                // The terms link is added only when both the URL and its text are non-blank.
                if (!string.IsNullOrWhiteSpace(CampaignItem.TermsUrl) && !string.IsNullOrWhiteSpace(CampaignItem.TermsLinkText))
                {
                    CampaignHtml += $"<div class=\"link-container\"><a href=\"{CampaignItem.TermsUrl}\">{CampaignItem.TermsLinkText}</a></div>";
                }

                // The bank form is rendered only for cashback campaigns that have not been joined
                // yet. Its input ids are the fields whose values reach WebNavigate.
                if (CampaignItem is { CashBack: true, Joined: false })
                {
                    CampaignHtml += "<div><label for=\"accountHolderValue\">Kontoinhaber*</label></div>\r\n" +
                                    "<div><input type=\"text\" style=\"width: 75%\" id=\"accountHolderValue\" /></div>\r\n" +
                                    "<div style=\"margin-top: 10px\"><label style=\"width: 180px\" for=\"ibanValue\">IBAN*</label></div>\r\n" +
                                    "<div><input type=\"text\" placeholder=\"DEXX XXXX XXXX XXXX XXXX XX\" style=\"width: 75%\" id=\"ibanValue\" /></div>\r\n" +
                                    "<div style=\"margin-top: 10px\"><input type=\"checkbox\" id=\"checkValue\" value=\"1\" />\r\n" +
                                    "<label for=\"checkValue\">Ich bestätige, dass die Angaben korrekt sind und das angegebene Konto dem Inhaber/der Inhaberin des Ralvavex-Kontos gehört. " +
                                    "Darüber hinaus bestätige ich, dass die gekauften Produkte in Deutschland umsatzsteuerpflichtig waren.* </label></div>\r\n" +
                                    "<p>* Pflichtfeld</p>";
                }

                // Participation is offered only for cashback campaigns or campaigns with a
                // non-blank code.
                if (CampaignItem.CashBack || !string.IsNullOrWhiteSpace(CampaignItem.Code))
                {
                    // Only the date parts are compared, so both ends of the range are inclusive. A
                    // campaign ending on the current day still shows the button at any hour of
                    // that day.
                    if (DateTime.Now.Date >= CampaignItem.Start.Date && DateTime.Now.Date <= CampaignItem.End.Date)
                    {
                        if (!CampaignItem.Joined)
                        {
                            CampaignHtml += "<div class=\"btn-container\"><a class=\"btn\" href=\"http://campaign.com#participateaction\">An Aktion teilnehmen</a></div>";
                        }
                        else
                        {
                            CampaignHtml += "<h2 class=\"header\">Wir haben Ihre Anmeldung zur Aktion erhalten.</h2>";
                        }
                    }
                }
                // Runs last, so the header, description, form and button are all wrapped together.
                CampaignHtml = CampaignHtml.AddHtmlBody(null);
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Submits the campaign code as an activity together with the joined-campaign record.
        /// </summary>
        private async Task CampaignCode(Guid id, string code, DateTime endDate)
        {
            try
            {
                ELNORO.Ralvavex.Models.WelvaZoOffline platformStatus = await _repository.GetPlatformStatus(false);
                // When the platform is unreachable or offline, a message with the service number
                // is shown and nothing is sent.
                if (!platformStatus.Connectivity || platformStatus.PlatformOffline || platformStatus.RalvavexOffline)
                {
                    await Shell.Current.DisplayAlert("Aktionscode", platformStatus.DisplayText + $" Sollte das Problem weiterhin bestehen, melden Sie sich bitte in unserem Service Center unter {SettingsService.ServiceCenterNr}.", "Okay");
                    return;
                }

                // A null or blank code returns without any message or navigation.
                if (code != null && !string.IsNullOrWhiteSpace(code))
                {
                    IsBusy = true;

                    JoinedCampaign joinedCampaign = new JoinedCampaign
                    {
                        Id = id,
                        Code = code,
                        End = endDate,
                        Joined = DateTime.Now,
                    };

                    Activity activity = new Activity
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
                        Request = $"Aktionscode: {code}",
                        RequestType = "ActionCode",
                        Topic = SettingsService.ServiceRequestTopic,
                        AppVersion = AppInfo.VersionString
                    };

                    // The dialog below shows status.Text whether or not status.Result is true.
                    ELNORO.Ralvavex.Models.ActivityCreateResult status = await _repository.PromotionCode(activity, joinedCampaign);
                    List<JoinedCampaign> list = null;

                    // The repository list is updated only on success with a returned joined
                    // campaign. Otherwise list stays null.
                    if (status.Result)
                    {
                        if (status.JoinedCampaign != null)
                        {
                            list = await _repository.UpdateJoinedCampaigns(new List<JoinedCampaign> { status.JoinedCampaign });
                        }
                    }
                    // Cleared before the dialog so the busy state does not stay up while the user
                    // reads the message. The finally block also clears it after exceptions.
                    IsBusy = false;
                    await Shell.Current.DisplayAlert("Vielen Dank!", status.Text, "Ok");

                    // A non-null list is handed back to the previous page as "ActionData".
                    // Otherwise that page is simply popped.
                    if (list != null)
                    {
                        await NavigationService.NavigateToAsync("..", new ShellNavigationQueryParameters
                    {
                        {"ActionData", list}
                    });
                    }
                    else
                    {
                        await NavigationService.PopAsync();
                    }
                }
            }
            catch (Exception e)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Follows the same check, submit, store and navigate sequence as CampaignCode, but sends
        /// bank details instead of a code.
        /// </summary>
        private async Task Cashback(string accountHolder, string iban, Guid id, string cashbackId, DateTime endDate)
        {
            try
            {
                ELNORO.Ralvavex.Models.WelvaZoOffline platformStatus = await _repository.GetPlatformStatus(false);
                if (!platformStatus.Connectivity || platformStatus.PlatformOffline || platformStatus.RalvavexOffline)
                {
                    await Shell.Current.DisplayAlert("Cashback Aktion", platformStatus.DisplayText + $" Sollte das Problem weiterhin bestehen, melden Sie sich bitte in unserem Service Center unter {SettingsService.ServiceCenterNr}.", "Okay");
                    return;
                }

                // Unlike CampaignCode, this record carries no Code.
                JoinedCampaign joinedCampaign = new JoinedCampaign
                {
                    Id = id,
                    End = endDate,
                    Joined = DateTime.Now
                };

                // Combines the entered account holder and IBAN with the user and device data from
                // SettingsService. Agbs is always sent as true.
                ELNORO.Data.Models.Support.Cashback cashback = new ELNORO.Data.Models.Support.Cashback
                {
                    CardNum = SettingsService.User.CardNum,
                    Channel = SettingsService.AppType,
                    FokusKundeId = SettingsService.User.FokusKundeId,
                    Device = DeviceInfo.Model,
                    Email = SettingsService.User.Email,
                    FirstName = SettingsService.User.FirstName,
                    LastName = SettingsService.User.LastName,
                    OperatingSystem = $"{DeviceInfo.Platform} {DeviceInfo.Version}",
                    PhoneNum = SettingsService.User.Phone,
                    RalvavexMemberId = SettingsService.User.RalvavexMemberId,
                    AccountHolder = accountHolder,
                    AccountNum = SettingsService.User.AccountNum,
                    AccountName = SettingsService.User.AccountName,
                    Iban = iban,
                    Agbs = true,
                    Id = cashbackId
                };

                // As in CampaignCode, status.Text is shown and navigation happens whether or not
                // status.Result is true.
                ELNORO.Ralvavex.Models.ActivityCreateResult status = await _repository.Cashback(cashback, joinedCampaign);
                List<JoinedCampaign> list = null;

                if (status.Result)
                {
                    if (status.JoinedCampaign != null)
                    {
                        list = await _repository.UpdateJoinedCampaigns(new List<JoinedCampaign> { status.JoinedCampaign });
                    }
                }
                IsBusy = false;
                await Shell.Current.DisplayAlert("Vielen Dank!", status.Text, "Ok");

                if (list != null)
                {
                    await NavigationService.NavigateToAsync("..", new ShellNavigationQueryParameters
                    {
                        {"ActionData", list}
                    });
                }
                else
                {
                    await NavigationService.PopAsync();
                }
            }
            catch (Exception e)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Applies the standard IBAN mod-97 check. The caller has already ensured a 22-character
        /// value, so the Substring calls cannot go out of range.
        /// </summary>
        private bool ValidateIbanChecksum(string iban)
        {
            string normalizedIban = iban.ToUpper().Replace(" ", "").Replace("-", "");
            // Moves the country code and check digits to the end. For a DE IBAN, the last four
            // characters become "DE" followed by its two check digits.
            string rearrangedIban = normalizedIban.Substring(4) + normalizedIban.Substring(0, 4);
            decimal sum;
            // Each letter becomes its character code minus 55, so A is 10 and Z is 35; "DE" turns
            // into "1314". A 22-character DE IBAN therefore becomes 24 digits, which fits in a
            // decimal.
            string numericIban = rearrangedIban.Aggregate("", (current, c) => current + (char.IsLetter(c) ? (c - 55).ToString() : c.ToString()));
            // If parsing fails, sum stays 0, and 0 % 97 is not 1, so the IBAN is rejected.
            decimal.TryParse(numericIban, out sum);
            return sum % 97 == 1;
        }
    }
}
