using System.Collections.Generic;
using System.Linq;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace ELNORO.Ralvavex.Models;

/// <summary>
/// Declares only the Android post-notifications permission, which is requested at runtime rather
/// than granted at install. Other targets declare none, and the device answers it as granted.
/// </summary>
public class NotificationPermission : BasePlatformPermission
{
#if ANDROID
    public override (string androidPermission, bool isRuntime)[] RequiredPermissions
    {
        get
        {
            List<(string androidPermission, bool isRuntime)> result =
            [
                (global::Android.Manifest.Permission.PostNotifications, true)
            ];

            // Built as a list first so further permissions can be appended before returning the
            // array.
            return result.ToArray();
        }
    }
#else
    public override Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);

    public override Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
#endif
}
