/*
 * Drives page navigation through the MAUI Shell. Any requested route is first checked: users
 * without a stored name or password are sent to the login page, and users with any status entry
 * are sent to the status page. The constructor registers messenger handlers. Login and logout
 * messages replace the main page with a new AppShell. Content-page updates may open one app-news
 * page as a modal. Invalid-token and password-reset messages record a status through the
 * repository and navigate to the status page from the root.
 */
using ELNORO.Data.Models.Apps;
using ELNORO.Ralvavex.Messages;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Services.Login;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using CommunityToolkit.Mvvm.Messaging;

namespace ELNORO.Ralvavex.Services.Navigation;

/// <summary>
/// Service for navigation
/// </summary>
public class NavigationService : INavigationService
{
    private readonly ISettingsService _settingsService;
    private readonly ILoginService _loginService;
    private readonly IRepository _repository;

    /// <param name="settingsService">For accessing user information</param>
    /// <param name="loginService">For accessing login data</param>
    public NavigationService(ISettingsService settingsService, ILoginService loginService, IRepository repository)
    {
        _settingsService = settingsService;
        _loginService = loginService;
        _repository = repository;
        // Handlers are registered once per instance. WeakReferenceMessenger holds the recipient
        // weakly, so they stop firing once this service is no longer referenced.
        RegisterMessages();
    }

    /// <summary>
    /// Only the name and password decide the start page; the token is not consulted.
    /// "//Tabs/Ralvavex" is an absolute route and replaces the whole stack.
    /// </summary>
    public Task InitializeAsync()
    {
        return NavigateToAsync(
            string.IsNullOrWhiteSpace(_loginService?.UserName)
                || string.IsNullOrWhiteSpace(_loginService.UserPassword)
                ? "User/Login"
                : "//Tabs/Ralvavex");
    }

    public Task NavigateToAsync(string route, IDictionary<string, object>? routeParameters = null)
    {
        // Routes containing "Login" or "UpdatePassword" skip CheckUser, so those pages open
        // without credentials and cannot redirect back to themselves. The match is by substring,
        // so "User/Login" qualifies.
        var state = !route.Contains("Login") && !route.Contains("UpdatePassword")
            ? CheckUser(route)
            : new ShellNavigationState(route);

        return routeParameters is null
            ? Shell.Current.GoToAsync(state)
            : Shell.Current.GoToAsync(state, routeParameters);
    }

    /// <summary>
    /// Only exceptions thrown while starting the navigation are swallowed. A failure inside the
    /// returned task still reaches the caller.
    /// </summary>
    Task INavigationService.PopAsync()
    {
        try
        {
            return Shell.Current.GoToAsync("..");
        }
        catch
        {
            return Task.CompletedTask;
        }
    }
    /// <summary>
    /// Builds one "../" per page pushed on the navigation stack, whose first entry is the root
    /// page, and drops the final slash, e.g. a stack of 3 gives "../..". With nothing pushed it
    /// gives an empty string.
    /// </summary>
    public string RouteToRoot()
    {
        var str = "";
        for (var i = 1; i < Shell.Current.Navigation.NavigationStack.Count; i++)
        {
            str += "../";
        }
        return str.TrimEnd('/');
    }


    /// <summary>
    /// Navigates back to the root page
    /// </summary>
    public Task PopToRootAsync()
    {
        // Errors from reading the stack or starting navigation are ignored; errors inside the
        // returned task are not.
        try
        {
            // One navigation pops every pushed page; with nothing pushed there is nothing to do.
            if (Shell.Current.Navigation.NavigationStack.Count > 1)
            {
                return Shell.Current.GoToAsync(RouteToRoot());
            }
        }
        catch
        {
            return Task.CompletedTask;
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// The checks run in order: missing credentials lead to login, then any status entry leads to
    /// the status page. For example, a logged-in user whose status list contains InvalidToken who
    /// asks for "//Tabs/Ralvavex" gets "User/Status". If the settings service is null, a user
    /// without credentials falls through to the requested route.
    /// </summary>
    public ShellNavigationState CheckUser(string route)
    {
        if (string.IsNullOrWhiteSpace(_loginService?.UserName)
            || string.IsNullOrWhiteSpace(_loginService.UserPassword))
        {
            if (_settingsService != null)
            {
                return new ShellNavigationState("User/Login");
            }
        }
        else if (_settingsService?.User?.Status != null
            && _settingsService.User.Status.Any()
            && _settingsService != null)
        {
            return new ShellNavigationState("User/Status");
        }
        return new ShellNavigationState(route);

    }
    /// <summary>
    /// Registers service to listen for messages
    /// </summary>
    private void RegisterMessages()
    {
        // Login and logout both rebuild the shell with this same service, so the new AppShell
        // starts from the current credentials.
        WeakReferenceMessenger.Default.Register<LoginMessage>(this, (_, _) =>
        {
            if (Microsoft.Maui.Controls.Application.Current is not null)
            {
                Microsoft.Maui.Controls.Application.Current.MainPage = new AppShell(this);
            }
        });

        WeakReferenceMessenger.Default.Register<LogoutMessage>(this, (_, _) =>
        {
            if (Microsoft.Maui.Controls.Application.Current != null)
            {
                Microsoft.Maui.Controls.Application.Current.MainPage = new AppShell(this);
            }
        });

        WeakReferenceMessenger.Default.Register<AppContentPagesChangedMessage>(this, async (_, m) =>
        {
            List<AppContentPage>? appNewsPages = null;
            if (m.Value?.Value != null)
            {
                // Only pages whose Type is exactly "AppNews" are candidates.
                appNewsPages = [.. m.Value.Value.Where(p => p.Type.Equals("AppNews"))];
            }

            if (appNewsPages is not null)
            {
                AppContentPage? appNewsPageToShow = null;
                // Pages are tried newest first, and the first one that qualifies is shown. At most
                // one page opens per message.
                foreach (var appNewsPage in appNewsPages.OrderByDescending(p => p.Date))
                {
                    // An exception while checking one page skips only that page; the loop moves on
                    // to older ones.
                    try
                    {
                        // A missing or unparsable MinVersion becomes 1.0.0, and a missing or
                        // unparsable MaxVersion becomes 999.999.999. For example, app version
                        // 2.3.0 with MinVersion "1.5.0" and no MaxVersion falls in range.
                        if (string.IsNullOrEmpty(appNewsPage.MinVersion) || !Version.TryParse(appNewsPage.MinVersion, out Version? minVersion))
                        {
                            minVersion = new Version(1, 0, 0);
                        }

                        if (string.IsNullOrEmpty(appNewsPage.MaxVersion) || !Version.TryParse(appNewsPage.MaxVersion, out Version? maxVersion))
                        {
                            maxVersion = new Version(999, 999, 999);
                        }

                        if (AppInfo.Version >= minVersion && AppInfo.Version <= maxVersion)
                        {
                            var settingsAppPage = _settingsService.SeenAppPages?.FirstOrDefault(p => p.Id == appNewsPage.Id);
                            // A page never seen before is shown at once.
                            if (settingsAppPage == null)
                            {
                                appNewsPageToShow = appNewsPage;
                                break;
                            }

                            // A seen page returns at most once per local calendar day, unless
                            // DontShowAgain is set and ShowAlways is not. For example, a page seen
                            // yesterday is shown again, while one seen today is skipped and older
                            // pages are tried.
                            if (!settingsAppPage.DontShowAgain || appNewsPage.ShowAlways)
                            {
                                if (settingsAppPage.LastSeenDate.Date < DateTime.Now.Date)
                                {
                                    appNewsPageToShow = appNewsPage;
                                    break;
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                if (appNewsPageToShow != null)
                {
                    // The page opens only when no modal is open, so news never stacks on top of
                    // another modal.
                    if (Shell.Current.Navigation.ModalStack is null || Shell.Current.Navigation.ModalStack.Count == 0)
                    {
                        // The "AppNews" route goes through CheckUser, so it can be replaced by the
                        // login or status page.
                        await NavigateToAsync("AppNews", new ShellNavigationQueryParameters { { "AppNewsData", appNewsPageToShow } });
                    }
                }
            }
        });

        WeakReferenceMessenger.Default.Register<InvalidTokenMessage>(this, async (_, _) =>
        {
            // The status is recorded only when InvalidToken is not already set, so repeated
            // messages do not stack status pages. The route is prefixed with one "../" per pushed
            // page; for example, a stack of 3 gives "../../User/Status".
            if (_settingsService?.User?.Status is null || !_settingsService.User.Status.Contains(UserStatus.InvalidToken))
            {
                if (_settingsService != null)
                {
                    _repository.UpdateUserStatus([UserStatus.InvalidToken]);
                    await NavigateToAsync(RouteToRoot() + "/User/Status");
                }
            }
        });
        WeakReferenceMessenger.Default.Register<PasswordResetMessage>(this, async (_, _) =>
        {
            // As above: only when PasswordReset is not already set, so repeated messages do not stack status pages.
            if (_settingsService?.User?.Status is null || !_settingsService.User.Status.Contains(UserStatus.PasswordReset))
            {
                if (_settingsService != null)
                {
                    _repository.UpdateUserStatus([UserStatus.PasswordReset]);
                    await NavigateToAsync(RouteToRoot() + "/User/Status");
                }
            }
        });
    }
}
