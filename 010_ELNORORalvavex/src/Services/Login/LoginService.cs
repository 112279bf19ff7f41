/*
 * Keeps the login name, password, security token and token expiry in the caching service's login
 * store under fixed keys, exposed as properties. Both login methods ask the request service for
 * the user and token, and write the credentials only when the returned token is non-empty and not
 * yet expired. UpdateTokenAndUser also checks for a password reset and for roles, and saves the
 * user to the cache. Logout clears the cache and settings and then broadcasts a LogoutMessage,
 * which NavigationService answers by rebuilding the shell.
 */
using ELNORO.Ralvavex.Messages;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Caching;
using ELNORO.Ralvavex.Services.Request;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.Models.Interfaces;
using ELNORO.Data.Models.WelvaZo.Authentication;
using CommunityToolkit.Mvvm.Messaging;
using User = ELNORO.Ralvavex.Models.User;

namespace ELNORO.Ralvavex.Services.Login;

/// <summary>
/// Service for storing / validating user login
/// </summary>
internal class LoginService : ILoginService
{
    private IRequestService _requestService;
    private ICachingService _cachingService;
    private readonly IServiceProvider _serviceProvider;

    public LoginService(IRequestService requestService, ICachingService cachingService, IServiceProvider serviceProvider)
    {
        _requestService = requestService;
        _cachingService = cachingService;
        _serviceProvider = serviceProvider;
    }
    #region Public Properties
    public string UserName
    {
        // The user name is stored under the key "CardNum", which is the same value
        // RequestTokenAndUser receives as cardNum.
        get => _cachingService.GetLoginValue<string>("CardNum")!;
        set => _cachingService.SetLoginValue(value, "CardNum");
    }

    public string UserPassword
    {
        get => _cachingService.GetLoginValue<string>("Password")!;
        set => _cachingService.SetLoginValue(value, "Password");
    }

    public string SecurityToken
    {
        get => _cachingService.GetLoginValue<string>("Token")!;
        set => _cachingService.SetLoginValue(value, "Token");
    }

    public DateTime SecurityTokenValidTo
    {
        get => _cachingService.GetLoginValue<DateTime>("TokenValid");
        set => _cachingService.SetLoginValue(value, "TokenValid");
    }

    /// <summary>
    /// Only the three strings are checked, so a stored but expired token still counts as
    /// initialized.
    /// </summary>
    public bool Initialized => !string.IsNullOrWhiteSpace(UserName)
        && !string.IsNullOrWhiteSpace(UserPassword)
        && !string.IsNullOrWhiteSpace(SecurityToken);
    #endregion
    #region Public Methods

    public async Task<TokenRequestResult> UpdateTokenAndUser(string userName, string password)
    {
        // The name is stored before the request, so it stays set even when the login is rejected.
        UserName = userName;
        var result = await _requestService.GetUserAndToken(userName, password);
        // A password reset is checked first and wins over a valid token: no credentials are
        // stored, and the result comes back with only its second flag set.
        if (result is not null && result.PasswordReset is true)
        {
            return new TokenRequestResult(false, true);
        }
        else if (!string.IsNullOrWhiteSpace(result?.Token?.Token)
            && result.Token.ValidTo > DateTime.UtcNow
            && result.Roles is not null
            && !result.Roles.Contains(User.UserRole.Support))
        {
            UserPassword = password;
            UserName = userName;
            SecurityToken = result.Token.Token;
            SecurityTokenValidTo = result.Token.ValidTo;
            // ValidateUser runs before SaveUser, so the cached user is the one it has processed.
            result.ValidateUser();
            _cachingService.SaveUser(result);
            return new TokenRequestResult(true, false);
        }

        return new TokenRequestResult(false, false);
    }

    /// <summary>
    /// Uses the same token test as UpdateTokenAndUser but has no password-reset or role check. It
    /// returns the user instead of caching it, and returns null when the token is missing or
    /// expired.
    /// </summary>
    public async Task<IUser?> RequestTokenAndUser(string cardNum, string password)
    {
        UserName = cardNum;
        var result = await _requestService.GetUserAndToken(cardNum, password);
        if (!string.IsNullOrWhiteSpace(result?.Token?.Token)
            && result.Token.ValidTo > DateTime.UtcNow)
        {
            UserPassword = password;
            UserName = cardNum;
            SecurityToken = result.Token.Token;
            SecurityTokenValidTo = result.Token.ValidTo;
            result.ValidateUser();
            return result;
        }

        return null;
    }

    public void Logout()
    {
        // Both services are resolved on demand, so either may be null, and each use below is
        // guarded.
        var settings = _serviceProvider.GetService<ISettingsService>();
        var repository = _serviceProvider.GetService<IRepository>();

        // Push is unregistered only when a push token exists. The token is then cleared so a
        // second logout does not unregister it again.
        if (settings != null && !string.IsNullOrEmpty(settings.PushToken) && repository != null)
        {
            repository.UnRegisterPush(settings.PushToken);
            settings.PushToken = null;
        }
        // The credentials, settings reset and logout message all depend on DeleteCache returning
        // true. If it returns false, the user stays logged in.
        if (_cachingService.DeleteCache())
        {
            UserPassword = null;
            UserName = null;
            SecurityToken = null;
            settings?.InitSettings();
            if (repository != null && DeviceInfo.Current.Platform == DevicePlatform.iOS)
            {
                repository.DeleteNewCount();
            }
            // The message is sent last, after all state is cleared, so the rebuilt shell sees no
            // stored credentials.
            WeakReferenceMessenger.Default.Send(new LogoutMessage("Logout"));
        }
    }
    #endregion
}
