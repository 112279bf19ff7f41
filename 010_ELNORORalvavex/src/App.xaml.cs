/*
 * Sets up the application object by storing the injected repository, navigation and settings
 * services, loading resources, building the shell and starting the first data loads. When the app
 * starts, it subscribes to Firebase Cloud Messaging events. A received or tapped notification
 * carrying both a pushId and a pushType opens the News tab with a PushMessage, and a changed token
 * is registered when the repository reports a valid token. Theme changes, resume, login and logout
 * are passed on through the WeakReferenceMessenger.
 */
using System.Diagnostics.CodeAnalysis;

using CommunityToolkit.Mvvm.Messaging;

using Plugin.Firebase.CloudMessaging;

using ELNORO.Ralvavex.Classes;
using ELNORO.Ralvavex.Messages;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Resources.Styles;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;

namespace ELNORO.Ralvavex;

public partial class App : Application
{
    private readonly ISettingsService _settingsService;

    private readonly IRepository _repository;

    private readonly INavigationService _navigationService;

    public App(IRepository repository, INavigationService navigationService, ISettingsService settingsService)
    {
        try
        {
            _settingsService = settingsService;
            _repository = repository;
            _navigationService = navigationService;

            try
            {
                InitializeComponent();

                // The styles read the colours merged above, so they are merged after them.
                Resources.MergedDictionaries.Add(new Styles());
            }
            catch
            {
            }

            // The fields are set first because InitApp reads _settingsService and the shell needs
            // _navigationService.
            InitApp(_repository);

            MainPage = new AppShell(_navigationService);

            // Sends system theme changes as a ThemeChangedMessage, so listeners need no reference
            // to App.
            RequestedThemeChanged += (_, a) => { WeakReferenceMessenger.Default.Send(new ThemeChangedMessage(a.RequestedTheme)); };
        }
        catch
        {
        }
    }

    [SuppressMessage("ReSharper", "HeuristicUnreachableCode")]
    protected override void OnStart()
    {
        CrossFirebaseCloudMessaging.Current.NotificationReceived += (_, p) =>
        {
            // Events that carry no notification payload are ignored.
            if (p is not { Notification: not null })
            {
                return;
            }

            HandlePush(p.Notification);
        };

        CrossFirebaseCloudMessaging.Current.NotificationTapped += (_, p) =>
        {
            if (p is not { Notification: not null })
            {
                return;
            }

            HandlePush(p.Notification);
        };

        CrossFirebaseCloudMessaging.Current.TokenChanged += (_, p) =>
        {
            // Registration is skipped when the event args are null, the token is blank or
            // repository.TokenValid() returns false.
            if (p is not { } || string.IsNullOrWhiteSpace(p.Token) || !_repository.TokenValid())
            {
                return;
            }

            Helper.RegisterPush(p.Token, _settingsService, _repository);
        };
    }

    protected override void OnResume()
    {
        // Content pages are refreshed with a first argument of false, unlike the true that InitApp
        // passes. After that, ResumeMessage tells subscribers that the app is back.
        _repository.UpdateAppContentPages(false, true);
        WeakReferenceMessenger.Default.Send(new ResumeMessage());
    }

    private void InitApp(IRepository repository)
    {
        // Falls back to AppTheme.Unspecified when no theme is saved, which leaves the system theme
        // in effect.
        UserAppTheme = _settingsService.AppTheme?.AppTheme ?? AppTheme.Unspecified;

        repository.UpdateNewsList(true);

        // Campaigns and content pages load only on the first launch of this app version, and only
        // when both a user name and a password are stored.
        if (VersionTracking.IsFirstLaunchForCurrentVersion && !string.IsNullOrWhiteSpace(_settingsService.UserName) && !string.IsNullOrWhiteSpace(_settingsService.UserPassword))
        {
            repository.UpdateCampaigns(true);
            repository.UpdateAppContentPages(true, true);
        }

        // The messenger holds this recipient weakly, so these handlers do not keep App alive.
        WeakReferenceMessenger.Default.Register<LoginMessage>(this, (_, _) => { repository.UpdateNewsList(true); });
        WeakReferenceMessenger.Default.Register<LogoutMessage>(this, (_, _) => { repository.TriggerNewsListNewCount(true); });
    }

    private void HandlePush(FCMNotification notification)
    {
        PushMessage? push = null;
        try
        {
            string? id = null;
            // A key that is present with a null value becomes "", while a missing key leaves null.
            // A push needs both keys, so data holding only pushId "5" produces no navigation.
            if (notification.Data.TryGetValue("pushId", out var pushId))
            {
                id = pushId ?? "";
            }

            string? type = null;
            if (notification.Data.TryGetValue("pushType", out var pushType))
            {
                type = pushType ?? "";
            }

            if (id is not null && type is not null)
            {
                push = new PushMessage
                {
                    Id = id,
                    Type = type
                };
            }
        }
        catch (Exception)
        {
            push = null;
        }

        if (push == null)
        {
                    return;
        }

        // Navigation runs on the main thread because it changes the UI. It goes to the absolute
        // //Tabs/News route and hands over the push as ActionData.
        MainThread.BeginInvokeOnMainThread(async () => { await _navigationService.NavigateToAsync("//Tabs/News", new ShellNavigationQueryParameters { { "ActionData", push } }); });
    }
}
