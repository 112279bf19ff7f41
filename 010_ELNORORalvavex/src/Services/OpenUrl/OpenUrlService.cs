/*
 * Opens a URL with the MAUI Launcher. On Android it opens the URL directly and ignores any
 * failure; elsewhere it opens the URL only when CanOpenAsync reports a handler.
 */
namespace ELNORO.Ralvavex.Services.OpenUrl;

/// <summary>
/// Service to open URLs in the default browser
/// </summary>
public class OpenUrlService : IOpenUrlService
{
    public async Task OpenUrl(string url)
    {
        if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            try
            {
                await Launcher.OpenAsync(url);
            }
            catch
            {
            }

            return;
        }

        if (await Launcher.CanOpenAsync(url))
        {
            await Launcher.OpenAsync(url);
        }
    }
}
