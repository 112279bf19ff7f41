/*
 * Holds the app's configuration in two forms: fixed values kept as static fields and constants,
 * and per-user state that is read from and written to ICachingService on every property access.
 * Apart from the cache reference and the two paths, this class keeps no state of its own. Most
 * stored values go through GetSettingsValue/SetSettingsValue, keyed by the property name. The
 * login name and password use the separate login store instead. The constructor assigns the cache
 * first and then calls InitSettings, which uses that cache to default the theme and then computes
 * the working directories.
 */
using ELNORO.Ralvavex.Classes;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Models.Interfaces;
using ELNORO.Ralvavex.Services.Caching;
using Plugin.Firebase.CloudMessaging;
using System.Collections.Generic;

namespace ELNORO.Ralvavex.Services.Settings;

public class SettingsService : ISettingsService
{
    public static string AppServiceType = "RalvavexApp";

    /// <summary>
    /// All update intervals are negative numbers held in mutable statics, so any code can change
    /// them for the whole process. This class reads none of them itself.
    /// </summary>
    public static int NewsUpdateInterval = -120;
    public static int ActionUpdateInterval = -120;
    public static int RewardsUpdateInterval = -5376;
    public static int StatusUpdateInterval = -60;
    public static int StatementUpdateInterval = -60;
    public static int AppListUpdateInterval = -5376;
    public static int AppUpdateUpdateInterval = -1440;
    public static int TermsAndConditionsUpdateInterval = -20160;
    public static int ContentPagesUpdateInterval = -1440;

    public static int WelvaZoServiceHostPort = 443;
    public static string PasswordResetUrl = "https://login.example/00000000-0000-0000-0000-000000000000/B2C_1A_PasswordReset/generic/login?EntityId=https://tenant.example/www.portal.example";
    public static string RegisterUrl = "https://portal.example/Kundenbereich/Registrierung";
    public static string WelvaZoServiceHost = "api.services.example";
    /// <summary>
    /// This is interpolated once during static initialisation, so assigning WelvaZoServiceHost
    /// later does not change this URL.
    /// </summary>
    public static string WelvaZoServiceUrl = $"https://{WelvaZoServiceHost}/";
    public static string RalvavexShopUrl = $"https://portal.example/de-DE/Shop/Ralvavex/Punkte%20einloesen";
    public static string CashbackTermsUrl = $"https://portal.example/-/media/Agb/Teilnahmebedingungen_Punkteauszahlen_FINAL.ashx";
    public static string WelvaZoServiceUser = "SERVICE_USER";
    public static string WelvaZoServicePassword = "SERVICE_PASSWORD";

    private readonly ICachingService _cache;

    /// <summary>
    /// ShortDelay reads the static ShortDelayConst on every call. Despite its name, that field can
    /// be reassigned, and the change shows through every instance. The default is 300.
    /// </summary>
    public int ShortDelay => ShortDelayConst;
    public static int ShortDelayConst = 300;

    public int LongDelay => LongDelayConst;
    public static int LongDelayConst = 600;

    /// <summary>
    /// Returns the App Store id only on iOS. Every other platform, not just Android, gets the Play
    /// Store package id.
    /// </summary>
    public string AppId => DeviceInfo.Platform == DevicePlatform.iOS ? AppstoreIdConst : PlaystoreIdConst;

    public string AppstoreId => AppstoreIdConst;
    private const string AppstoreIdConst = "APPSTORE_APP_ID";

    public string PlaystoreId => PlaystoreIdConst;
    private const string PlaystoreIdConst = "com.example.ralvavex";

    public string ServiceCenterMail => ServiceCenterMailConst;
    private const string ServiceCenterMailConst = "service@servicecenter.example";

    public string ServiceCenterNr => ServiceCenterNrConst;
    private const string ServiceCenterNrConst = "0800 000 0000";
    public string ServiceCenterCall => ServiceCenterCallConst;
    private const string ServiceCenterCallConst = "+498000000000";

    public string AppType => AppTypeConst;
    private const string AppTypeConst = "RalvavexApp";

    public string ServiceRequestType => ServiceRequestTypeConst;
    private const string ServiceRequestTypeConst = "ServiceRequest";

    public string ServiceRequestTopic => ServiceRequestTopicConst;
    private const string ServiceRequestTopicConst = "RalvavexInformation";

    public bool LogEnabled => LogEnabledConst;
    private const bool LogEnabledConst = false;

    public bool WebwoPush => WebwoPushConst;
    private const bool WebwoPushConst = false;

    /// <summary>
    /// The getter yields null when the cache holds no user. The setter casts to the concrete User,
    /// so any other IUser implementation throws InvalidCastException before anything is saved.
    /// </summary>
    public IUser User { get => _cache.GetUser()?.Value; set => _cache.SaveUser((User)value); }

    /// <summary>
    /// Each stored property uses nameof as its cache key. Renaming the property therefore changes
    /// the key, and previously saved values are no longer found.
    /// </summary>
    public DateTime LastPushReg
    {
        get => _cache.GetSettingsValue<DateTime>(nameof(LastPushReg));
        set => _cache.SetSettingsValue(value, nameof(LastPushReg));
    }

    public DateTime LastPushPermission
    {
        get => _cache.GetSettingsValue<DateTime>(nameof(LastPushPermission));
        set => _cache.SetSettingsValue(value, nameof(LastPushPermission));
    }

    public DateTime AppUpdateNotification
    {
        get => _cache.GetSettingsValue<DateTime>(nameof(AppUpdateNotification));
        set => _cache.SetSettingsValue(value, nameof(AppUpdateNotification));
    }

    public DateTime AppUpdateLastCheck
    {
        get => _cache.GetSettingsValue<DateTime>(nameof(AppUpdateLastCheck));
        set => _cache.SetSettingsValue(value, nameof(AppUpdateLastCheck));
    }

    public DateTime AppUpdateLastReminder
    {
        get => _cache.GetSettingsValue<DateTime>(nameof(AppUpdateLastReminder));
        set => _cache.SetSettingsValue(value, nameof(AppUpdateLastReminder));
    }

    /// <summary>
    /// This value is not stored; it is evaluated on each read. Because of the &amp;&amp;, the
    /// notification permission is queried only when Firebase messaging is supported, and the read
    /// then waits synchronously on the async permission check.
    /// </summary>
    public bool PushEnabled => CrossFirebaseCloudMessaging.IsSupported && Permissions.CheckStatusAsync<NotificationPermission>().Result == PermissionStatus.Granted;

    public string PushToken
    {
        get => _cache.GetSettingsValue<string>(nameof(PushToken));
        set => _cache.SetSettingsValue(value, nameof(PushToken));
    }

    public bool TermsAndConditions
    {
        get => _cache.GetSettingsValue<bool>(nameof(TermsAndConditions));
        set => _cache.SetSettingsValue(value, nameof(TermsAndConditions));
    }

    public bool AppContentPages
    {
        get => _cache.GetSettingsValue<bool>(nameof(AppContentPages));
        set => _cache.SetSettingsValue(value, nameof(AppContentPages));
    }

    public List<SeenAppPage> SeenAppPages
    {
        get => _cache.GetSettingsValue<List<SeenAppPage>>(nameof(SeenAppPages));
        set => _cache.SetSettingsValue(value, nameof(SeenAppPages));
    }

    public string UserName
    {
        // Kept in the login store under the literal key "CardNum" rather than the property name,
        // so this key does not follow renames.
        get => _cache.GetLoginValue<string>("CardNum");
        set => _cache.SetLoginValue(value, "CardNum");
    }

    public string UserPassword
    {
        get => _cache.GetLoginValue<string>("Password");
        set => _cache.SetLoginValue(value, "Password");
    }

    public string SecurityToken
    {
        get => _cache.GetSettingsValue<string>(nameof(SecurityToken));
        set => _cache.SetSettingsValue(value, nameof(SecurityToken));
    }

    public DateTime SecurityTokenValidTo
    {
        get => _cache.GetSettingsValue<DateTime>(nameof(SecurityTokenValidTo));
        set => _cache.SetSettingsValue(value, nameof(SecurityTokenValidTo));
    }

    public Theme AppTheme
    {

        get => _cache.GetSettingsValue<Theme>(nameof(AppTheme));
        // The theme is applied to the running app before it is persisted, and only when
        // Application.Current exists. A value set before the app object exists is saved without
        // being applied.
        set
        {
            if (Application.Current is { } app)
            {
                app.UserAppTheme = value.AppTheme;
            }

            _cache.SetSettingsValue(value, nameof(AppTheme));
        }
    }

    public string CachePath { get; set; }

    public string WorkPath { get; set; }

    public SettingsService(ICachingService cache)
    {
        _cache = cache;

        // InitSettings must run after _cache is assigned, because its AppTheme read and write both
        // go through the cache.
        InitSettings();
    }

    public void InitSettings()
    {
        // Falls back to Theme.System when the cache returns null. Assigning through the property
        // setter also pushes that theme to the app.
        if (AppTheme == null)
        {
            AppTheme = Theme.System;
        }

        // Path.Combine keeps the ".." segment as literal text, so this path reaches a
        // Library/Cache folder beside the documents folder only once it is resolved. Neither
        // directory is created here.
        CachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "..", "Library", "Cache");
        WorkPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "tmp");
    }
}
