/*
 * Registers the device's push token with one of two endpoints and defines the app's selectable
 * themes. RegisterPush keeps the token and the time of the last successful registration in the
 * settings service. While push is enabled it re-registers at most once per two days, and it
 * unregisters when push is disabled. Theme instances compare equal by their AppTheme alone.
 */
using ELNORO.Data.Models.Apps;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;

namespace ELNORO.Ralvavex.Classes
{
    public static class Helper
    {

        /// <summary>
        /// Posts the token and device details as a form. Success is reported only when the response
        /// body is "1", compared case-insensitively; the HTTP status code is not checked. Any
        /// exception, such as a network failure, gives false.
        /// </summary>
        public static async Task<bool> RegisterPushEvvevik(string token)
        {

            var parameters = new Dictionary<string, string>
            {
                { "deviceId", token },
                { "deviceName", $"{DeviceInfo.Name}_Ralvavex" },
                { "deviceOs", DeviceInfo.Platform == DevicePlatform.Android ? "Android" : "iOS" },
                { "type", "Firebase" }
            };

            using (var client = new HttpClient())
            using (var req = new HttpRequestMessage(HttpMethod.Post, "https://notifications.example/service/register.php"))
            {
                req.Content = new FormUrlEncodedContent(parameters);
                try
                {                  
                    using (var response = await client.SendAsync(req))
                    {
                        var data = await response.Content.ReadAsStringAsync();

                        return data.ToLower().Equals("1");
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public static async void RegisterPush(string token, ISettingsService settingsService, IRepository repository)
        {
            // A blank token returns before any setting changes, so it neither registers nor
            // unregisters.
            if (string.IsNullOrWhiteSpace(token)) return;

            if (settingsService.PushEnabled)
            {
                settingsService.PushToken = token;

                // LastPushReg is set only after a successful registration, so a failed attempt is
                // retried on the next call. Disabling push resets it to DateTime.MinValue, so the
                // first call after re-enabling registers at once.
                if (settingsService.LastPushReg < DateTime.Now.AddDays(-2))
                {
                    bool registered;

                    // WebwoPush chooses between the repository endpoint and the form-post
                    // endpoint above.
                    if (!settingsService.WebwoPush)
                    {
                        registered = await repository.RegisterPush(token);
                    }
                    else
                    {
                        registered = await RegisterPushEvvevik(token);
                    }

                    if (registered)
                        settingsService.LastPushReg = DateTime.Now;
                }
            }
            else
            {
                settingsService.PushToken = null;
                settingsService.LastPushReg = DateTime.MinValue;

                await repository.UnRegisterPush(token);
            }
        }
    }

    public sealed class Theme
    {
        readonly AppTheme _theme;

        public Theme(AppTheme theme, string displayName)
        {
            _theme = theme;
            AppTheme = _theme;
            DisplayName = displayName;
        }

        /// <summary>
        /// Equality ignores DisplayName, so two Theme objects with the same AppTheme but different
        /// names are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as Theme;
            return other is not null && AppTheme.Equals(other.AppTheme);
        }

        public override int GetHashCode()
        {
            return _theme.GetHashCode();
        }

        public AppTheme AppTheme { get; set; }

        public string DisplayName { get; set; }

        public static Theme Light = new(AppTheme.Light, "Hell");

        public static Theme Dark = new(AppTheme.Dark, "Dunkel");

        public static Theme System = new(AppTheme.Unspecified, "Automatisch");

        /// <summary>
        /// Lists the three static themes in the order Light, Dark, System, where System uses
        /// AppTheme.Unspecified.
        /// </summary>
        public static List<Theme> AvailableThemes { get; } = new()
        {
            Light,
            Dark,
            System
        };
    }
}
