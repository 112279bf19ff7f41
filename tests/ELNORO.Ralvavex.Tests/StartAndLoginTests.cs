/*
 * Tests the start and login flow end to end on a running AppSession. Each test starts a session,
 * either empty or with a saved card number and password, then acts through DoAsync and TapAsync
 * and reads page models. The assertions check the shell Location string, the login values kept by
 * ICachingService and the member records in the session's Store. LoginAsync is the shared path by
 * which success, refusal and Status routing all submit the form.
 */
using CommunityToolkit.Mvvm.Messaging;
using ELNORO.Ralvavex.Messages;
using ELNORO.Ralvavex.Services.Caching;
using ELNORO.Ralvavex.ViewModels.User;
using Microsoft.Extensions.DependencyInjection;

namespace ELNORO.Ralvavex.Tests;

public class StartAndLoginTests
{
    /// <summary>
    /// Both fields are set in one DoAsync call before the tap, so the command sees the card and the
    /// password together. The view model is returned at once, and each caller checks the outcome
    /// itself through UntilAsync, AnswerAsync or PageModelAsync.
    /// </summary>
    private static async Task<LoginViewModel> LoginAsync(AppSession s, string card, string password)
    {
        var login = await s.PageModelAsync<LoginViewModel>();
        await s.DoAsync(() => { login.UserName = card; login.Password = password; });
        await s.TapAsync(login.LoginTappedCommand);
        return login;
    }

    [Fact]
    public async Task Without_a_saved_login_the_app_opens_Login()
    {
        await using var s = await AppSession.StartAsync();
        Assert.EndsWith("User/Login", s.Location);
    }

    [Fact]
    public async Task A_login_rebuilds_the_shell_on_the_Ralvavex_tab_and_stores_the_token()
    {
        await using var s = await AppSession.StartAsync();
        await LoginAsync(s, "4711001", "Ralvavex#1");

        // The login rebuilds the shell, so the test waits for the tab route rather than reading
        // Location right after the tap.
        await s.UntilAsync(() => s.Location.StartsWith("//Tabs/Ralvavex"));
        var cache = s.Services.GetRequiredService<ICachingService>();
        Assert.Equal("4711001", cache.GetLoginValue<string>("CardNum"));
        Assert.Equal("Ralvavex#1", cache.GetLoginValue<string>("Password"));
        Assert.False(string.IsNullOrEmpty(cache.GetLoginValue<string>("Token")));
        // A TokenValid time later than now means the stored token still counts as valid.
        Assert.True(cache.GetLoginValue<DateTime>("TokenValid") > DateTime.UtcNow);
    }

    [Fact]
    public async Task A_wrong_password_is_told_and_a_blank_field_refused_without_a_request()
    {
        await using var s = await AppSession.StartAsync();
        await LoginAsync(s, "4711001", "");
        Assert.Contains("Bitte geben Sie Ihre Kartennummer und Ihr Passwort ein", await s.AnswerAsync());
        // LastLoginAt stays null, which shows the blank field was refused before any request
        // reached the store.
        Assert.Null(s.Store.ByCard("4711001").LastLoginAt);

        await LoginAsync(s, "4711001", "falsch");
        Assert.Contains("Anmeldung fehlgeschlagen", await s.AnswerAsync());
        Assert.EndsWith("User/Login", s.Location);
        // The failed login must leave no password in the cache.
        Assert.Null(s.Services.GetRequiredService<ICachingService>().GetLoginValue<string>("Password"));
    }

    [Fact]
    public async Task A_member_with_a_status_flag_and_a_refused_token_lead_to_Status()
    {
        await using var s = await AppSession.StartAsync();
        await LoginAsync(s, "4711002", "Ralvavex#2");
        var status = await s.PageModelAsync<StatusViewModel>();
        Assert.EndsWith("User/Status", s.Location);
        Assert.Contains("gesperrt", status.DescriptionText);

        // A second session starts from a saved login, so the InvalidTokenMessage below reaches an
        // app that is already logged in.
        await using var plain = await AppSession.StartAsync("4711001", "Ralvavex#1");
        await plain.DoAsync(() => WeakReferenceMessenger.Default.Send(new InvalidTokenMessage("test")));
        status = await plain.PageModelAsync<StatusViewModel>();
        Assert.Contains("nicht mehr gültig", status.DescriptionText);
        Assert.Equal("Erneut anmelden", status.Button01Text);
        await plain.TapAsync(status.Button01TappedCommand);
        await plain.PageModelAsync<LoginViewModel>();
    }

    [Fact]
    public async Task After_a_password_reset_the_new_password_is_stored_from_Status()
    {
        await using var s = await AppSession.StartAsync("4711001", "Ralvavex#1");
        var member = s.Store.ByCard("4711001");
        // Both fields are set under Store.Sync so that no reader sees one change without the
        // other.
        lock (s.Store.Sync) { member.PasswordReset = true; member.NewPassword = "Neu#2026"; }

        // The next token refresh meets the reset.
        var cache = s.Services.GetRequiredService<ICachingService>();
        // Moving TokenValid one minute into the past makes the token count as expired, so the
        // update below has to refresh it.
        cache.SetLoginValue(DateTime.UtcNow.AddMinutes(-1), "TokenValid");
        var repository = s.Services.GetRequiredService<Services.Repository.IRepository>();
        await s.DoAsync(() => repository.UpdateNewsList(true));

        var status = await s.PageModelAsync<StatusViewModel>();
        Assert.Contains("Passwort wurde zurückgesetzt", status.DescriptionText);
        // A second refresh meets the reset again and stacks no second Status page.
        await s.DoAsync(() => repository.UpdateNewsList(true));
        // SettleAsync lets any navigation from the second refresh finish first, so the Location
        // check sees the final stack with Status still on top.
        await s.SettleAsync();
        Assert.EndsWith("/User/Status", s.Location);
        await s.TapAsync(status.Button01TappedCommand);
        var update = await s.PageModelAsync<UpdatePasswordViewModel>();
        Assert.Equal("Passwort aktualisieren", s.Top.Title);
        await s.DoAsync(() => update.Password = "Neu#2026");
        await s.TapAsync(update.ChangePasswordCommand);

        // The wait ends only when the tab route is showing and no User page is left on the stack.
        await s.UntilAsync(() => s.Location.StartsWith("//Tabs/Ralvavex") && !s.Location.Contains("User/"));
        Assert.Equal("Neu#2026", cache.GetLoginValue<string>("Password"));
    }

    [Fact]
    public async Task With_a_saved_login_the_app_opens_the_Ralvavex_tab()
    {
        await using var s = await AppSession.StartAsync("4711001", "Ralvavex#1");
        // LaunchAsync runs the start with the saved login, so no login form is needed to reach the
        // tab.
        await s.LaunchAsync();
        Assert.StartsWith("//Tabs/Ralvavex", s.Location);
        Assert.DoesNotContain("User/", s.Location);
    }
}
