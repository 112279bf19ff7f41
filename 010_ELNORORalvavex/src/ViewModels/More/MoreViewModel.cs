/*
 * Builds the grouped menu for the "Mehr" page and turns a tapped entry into a page navigation, an
 * e-mail draft, a store link or a logout. The menu is built once in the constructor and rebuilt on
 * every ThemeChangedMessage, so the icon file names follow the current light or dark theme.
 * ApplyQueryAttributes stores an "ActionData" query value in _action, and the next AppearAsync
 * reads it; if it names the settings entry, AppearAsync clears it and opens the Settings page. The
 * query therefore has to be applied before the page appears. Taps reach ItemSelectedAsync through
 * its generated command, which first resets SelectedItem.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ELNORO.Ralvavex.Messages;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Services.Login;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Settings;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;

namespace ELNORO.Ralvavex.ViewModels.More;

public partial class MoreViewModel : Base.ViewModelBase
{
    /// <summary>
    /// Navigation items
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<NavItemGroup> _itemList;

    [ObservableProperty]
    private bool _isBusy;

    /// <summary>
    /// Currently selected <see cref="NavItem"/>
    /// </summary>
    [ObservableProperty]
    private NavItem _selectedItem;

    private readonly ILoginService _loginService;
    /// <summary>
    /// Holds the "ActionData" value between ApplyQueryAttributes and AppearAsync, and null means no
    /// action is pending. Only a string survives the "as string" cast, so a value of any other type
    /// also ends up as null.
    /// </summary>
    private string _action;

    public MoreViewModel(ILoginService loginService, INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
    {
        Title = "Mehr";
        _loginService = loginService;
        // Fills ItemList right away, so the page has a menu before any theme message arrives.
        UpdateData();
        
        // The weak registration does not keep this view model alive. Each theme change replaces
        // the whole ItemList with a freshly built collection rather than editing the items in
        // place.
        WeakReferenceMessenger.Default.Register<ThemeChangedMessage>(this, (_, _) => UpdateData());

    }

    public override async Task AppearAsync()
    {
        // We wait for iOs because otherwise settings are not available.
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            await Task.Delay(SettingsService.ShortDelay);
        }

        // Compares against the enum's name, so NavType.Settings becomes "Settings". The query
        // "../?ActionData=Settings", which SettingsViewModel sends on Android after a theme
        // change, matches it and reopens the settings page.
        if (_action == NavType.Settings.ToString())
        {
            // Cleared before navigating, so a later appearance of this page, such as coming back
            // from Settings, does not push Settings a second time.
            _action = null;
            // A further short wait before pushing Settings, on top of the iOS wait above.
            await Task.Delay(SettingsService.ShortDelay);
            await NavigationService.NavigateToAsync("Settings", null);
        }
    }

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query == null)
        {
            // A null query leaves any pending _action as it was.
            return;
        }
        if (query.TryGetValue("ActionData", out var action))
        {
            _action = action as string;
        }
        // Clearing consumes the handled parameters. A read-only dictionary is skipped because
        // calling Clear on it would throw.
        if (!query.IsReadOnly) query.Clear();
    }

    //Update/Refresh theme Menu
    private void UpdateData()
    {
        try
        {
            // Falls back to Light when there is no current Application. Every theme other than
            // Light, including Unspecified, selects the "_dark" icon variants below.
            var theme = Application.Current?.RequestedTheme ?? Microsoft.Maui.ApplicationModel.AppTheme.Light;
            // IsLast marks the final entry of each group. Every group ends with one, whether it
            // holds a single item or, like "Informationen", five.
            ItemList =
            [
                new NavItemGroup("Kontakt")
                {
                    new NavItem
                    {
                        Type = NavType.Contact,
                        Name = "Kontakt",
                        Image = theme == Microsoft.Maui.ApplicationModel.AppTheme.Light ? "kontakt.png" : "kontakt_dark.png",
                        IsLast = true
                    }
                },
                new NavItemGroup("Informationen")
                {
                    new NavItem
                    {
                        Type = NavType.Faq,
                        Name = "FAQ",
                        Image = theme == Microsoft.Maui.ApplicationModel.AppTheme.Light ? "faq.png" : "faq_dark.png"
                    },
                    new NavItem
                    {
                        Type = NavType.Law,
                        Name = "Rechtliches",
                        Image = theme == Microsoft.Maui.ApplicationModel.AppTheme.Light ? "rechtliches.png" : "rechtliches_dark.png"
                    },
                    new NavItem
                    {
                        Type = NavType.Reccomend,
                        Name = "App empfehlen",
                        Image = theme == Microsoft.Maui.ApplicationModel.AppTheme.Light ? "app_empfehlen.png" : "app_empfehlen_dark.png"
                    },
                    new NavItem
                    {
                        Type = NavType.Rate,
                        Name = "App bewerten",
                        Image = theme == Microsoft.Maui.ApplicationModel.AppTheme.Light ? "app_bewerten.png" : "app_bewerten_dark.png"
                    },
                    new NavItem
                    {
                        Type = NavType.More,
                        Name = "Weitere Apps",
                        Image = theme == Microsoft.Maui.ApplicationModel.AppTheme.Light ? "weitere_apps.png" : "weitere_apps_dark.png",
                        IsLast = true
                    }
                },
                new NavItemGroup("Einstellungen")
                {
                    new NavItem
                    {
                        Type = NavType.Settings,
                        Name = "Einstellungen",
                        Image = theme == Microsoft.Maui.ApplicationModel.AppTheme.Light ? "einstellungen.png" : "einstellungen_dark.png",
                        IsLast = true
                    }
                },
                new NavItemGroup("Abmelden")
                {
                    new NavItem
                    {
                        Type = NavType.Logout,
                        Name = "Abmelden",
                        Image = theme == Microsoft.Maui.ApplicationModel.AppTheme.Light ? "abmelden.png" : "abmelden_dark.png",
                        IsLast = true
                    }
                },
                new NavItemGroup("Hilfe")
                {
                    new NavItem
                    {
                        Type = NavType.Help,
                        Name = "Hilfe",
                        Image = theme == Microsoft.Maui.ApplicationModel.AppTheme.Light ? "hilfe.png" : "hilfe_dark.png",
                        IsLast = true
                    }
                },
            ];

        }
        catch (Exception)
        {
            // ignored
        }
    }
    
    /// <summary>
    /// The toolkit generates ItemSelectedCommand from this method, dropping the "Async" suffix;
    /// that command is what the view binds to.
    /// </summary>
    [RelayCommand]
    private async Task ItemSelectedAsync(NavItem navItem)
    {
        // Clears the bound selection before acting, while navItem still holds the chosen entry.
        SelectedItem = null;

        if (navItem != null)
        {
            // A NavType with no case here is ignored without any message.
            switch (navItem.Type)
            {
                case NavType.Settings:
                    await NavigationService.NavigateToAsync("Settings", null);
                    break;
                case NavType.Contact:
                    await NavigationService.NavigateToAsync("Contact", null);
                    break;
                case NavType.Law:
                    await NavigationService.NavigateToAsync("Legal", null);
                    break;
                case NavType.Reccomend:
                    // Without a configured mail account the draft cannot be opened, so the else
                    // branch shows an alert instead.
                    if (Email.Default.IsComposeSupported)
                    {
                        // Picks the store page by platform: the iOS store link uses the numeric
                        // AppId, and other platforms use the Play Store web link with AppId as the
                        // package id.
                        var storeUrl = DeviceInfo.Platform == DevicePlatform.iOS ? $"https://itunes.apple.com/de/app/id{SettingsService.AppId}?mt=8&uo=4" : $"https://play.google.com/store/apps/details?id={SettingsService.AppId}";
                        var subject = "Persönliche Empfehlung! Jetzt die Ralvavex App von Feldgut Agrar installieren.";
                        // The body is HTML containing a link to storeUrl, which is why BodyFormat
                        // is set to Html below.
                        var body = $"<p>Nutzen Sie unsere App zum Bonusprogramm Ralvavex von Feldgut Agrar, um Ihre Bonuspunkte mit Hilfe unseres Belegscans mobil, schnell und sicher zu erfassen.</p><p>Laden Sie am besten noch heute die praktische Ralvavex App herunter:</p><p><a href=\"{storeUrl}\">Zur App</a></p>";
                        var emailMessage = new EmailMessage
                        {
                            Subject = subject,
                            Body = body,
                            BodyFormat = EmailBodyFormat.Html
                        };
                        await Email.Default.ComposeAsync(emailMessage);
                    }
                    else
                    {
                        await Shell.Current.DisplayAlert("E-Mail", "Um diese Funktion zu nutzen, müssen Sie einen E-Mail Account auf dem Endgerät eingerichtet haben.", "Okay");
                    }
                    break;
                case NavType.Rate:
                    // Android uses the market: scheme so the link can open in the store app, while
                    // iOS uses the same store link as the recommendation mail.
                    var rateLink = DeviceInfo.Platform == DevicePlatform.iOS ? $"https://itunes.apple.com/de/app/id{SettingsService.AppId}?mt=8&uo=4" : $"market://details?id={SettingsService.AppId}";
                    // When nothing on the device can open the link, the tap does nothing and no
                    // message is shown.
                    if (await Microsoft.Maui.ApplicationModel.Launcher.CanOpenAsync(rateLink))
                    {
                        await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(rateLink);
                    }
                    break;
                case NavType.More:
                    await NavigationService.NavigateToAsync("MoreApps", null);
                    break;
                case NavType.Help:
                    await NavigationService.NavigateToAsync("Help", null);
                    break;
                case NavType.Faq:
                    await NavigationService.NavigateToAsync("FAQ", null);
                    break;
                case NavType.Logout:
                    // Logout is called without awaiting anything, and no navigation follows here.
                    // What happens next is left to the login service.
                    _loginService.Logout();
                    break;
            }
        }
    }

}
