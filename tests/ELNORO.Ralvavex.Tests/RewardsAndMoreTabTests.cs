/*
 * Covers the Rewards tab and the More tab's entries: reward groups and their refresh, the pages
 * behind the menu, settings with the theme switch, logout, contact, legal, FAQ, help and other
 * apps. Tests open the More tab, pick an entry through ItemSelectedCommand as the list's selection
 * does, and wait for the page model that opens. Actions that leave the app are checked through
 * what the host prints. PrintedAsync captures that output by swapping Console.Out for the length
 * of one action. Theme and logout tests also read the settings and cache services and relaunch the
 * app to check what survives a restart.
 */
using ELNORO.Ralvavex.Classes;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Services.Caching;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.More;
using ELNORO.Ralvavex.ViewModels.Ralvavex;
using ELNORO.Ralvavex.ViewModels.Rewards;
using ELNORO.Ralvavex.ViewModels.User;
using Microsoft.Extensions.DependencyInjection;

namespace ELNORO.Ralvavex.Tests;

public class RewardsAndMoreTabTests
{
    private static async Task<MoreViewModel> MoreAsync(AppSession s)
    {
        await s.DoAsync(() => Shell.Current.GoToAsync("//Tabs/More"));
        return await s.PageModelAsync<MoreViewModel>();
    }

    /// <summary>Taps the menu entry of the given type, as the list's selection does.</summary>
    private static Task SelectAsync(AppSession s, MoreViewModel more, NavType type) =>
        s.TapAsync(more.ItemSelectedCommand, more.ItemList.SelectMany(g => g).Single(i => i.Type == type));

    /// <summary>What the phone's launcher and mail app were handed (the host prints it) while the action ran.</summary>
    private static async Task<string> PrintedAsync(Func<Task> action)
    {
        var console = Console.Out;
        var printed = new StringWriter();
        // Console.SetOut affects the whole process, so the writer is wrapped to serialize writes
        // that may come from other threads. The old writer is restored in finally, even if the
        // action throws.
        Console.SetOut(TextWriter.Synchronized(printed));
        try { await action(); }
        finally { Console.SetOut(console); }
        return printed.ToString();
    }

    [Fact]
    public async Task Rewards_show_the_servers_groups_with_points_refresh_and_open_the_shop_outside()
    {
        await using var s = await AppSession.StartAsync("4711001", "Ralvavex#1");
        await s.DoAsync(() => Shell.Current.GoToAsync("//Tabs/Rewards"));
        var rewards = await s.PageModelAsync<RewardsViewModel>();
        // The server serves two groups. The test waits until the refresh has ended and both groups
        // are in the list.
        await s.UntilAsync(() => !rewards.IsRefreshing && rewards.RewardItems?.Count == 2);
        Assert.Equal(["Monatsprämie", "Haus & Hof"], rewards.RewardItems.Select(g => g.Name));
        // Within a group, the points keep the server's order, and the last entry carries IsLast.
        Assert.Equal([1500, 900, 22000], rewards.RewardItems[1].Select(r => r.Points));
        Assert.True(rewards.RewardItems[1].Last().IsLast);

        // Removing the first reward of the second group on the server shows up after the refresh.
        lock (s.Store.Sync) s.Store.RewardGroups[1].Rewards.RemoveAt(0);
        await s.TapAsync(rewards.UpdateDataCommand);
        Assert.Equal([900, 22000], rewards.RewardItems[1].Select(r => r.Points));

        var printed = await PrintedAsync(() => s.TapAsync(rewards.LinkTappedCommand));
        // The shop link goes to the launcher. The URL is compared in the form Uri gives it when
        // turned into a string.
        Assert.Contains($"[launcher] opens {new Uri(SettingsService.RalvavexShopUrl)}", printed);
    }

    [Fact]
    public async Task Every_More_entry_opens_its_page_or_hands_the_store_to_mail_and_launcher()
    {
        await using var s = await AppSession.StartAsync("4711001", "Ralvavex#1");
        var more = await MoreAsync(s);
        // Each entry that opens a page is paired with the view model type that page should show.
        foreach (var (type, page) in new[] { (NavType.Settings, typeof(SettingsViewModel)), (NavType.Contact, typeof(ContactViewModel)),
                     (NavType.Law, typeof(LegalViewModel)), (NavType.Help, typeof(HelpViewModel)), (NavType.Faq, typeof(FaqViewModel)),
                     (NavType.More, typeof(MoreAppsViewModel)) })
        {
            await SelectAsync(s, more, type);
            // Waits for that type on top, then goes back. The More page model is fetched again so
            // the next selection taps the one now on top.
            await s.UntilAsync(() => s.Top?.BindingContext?.GetType() == page);
            await s.DoAsync(() => Shell.Current.GoToAsync(".."));
            more = await s.PageModelAsync<MoreViewModel>();
        }

        var printed = await PrintedAsync(async () =>
        {
            // Recommend hands a mail with the store link to the mail app, and Rate opens the store
            // through the launcher. Neither one leaves the More tab.
            await SelectAsync(s, more, NavType.Reccomend);
            await SelectAsync(s, more, NavType.Rate);
        });
        Assert.Contains("[email]", printed);
        Assert.Contains("https://play.google.com/store/apps/details?id=com.example.ralvavex", printed);
        Assert.Contains("[launcher] opens market://details", printed);
        Assert.EndsWith("//Tabs/More", s.Location);
    }

    [Fact]
    public async Task Settings_show_the_user_and_version_and_switch_the_theme_to_dark_and_back()
    {
        await using var s = await AppSession.StartAsync("4711001", "Ralvavex#1");
        var more = await MoreAsync(s);
        await SelectAsync(s, more, NavType.Settings);
        var settings = await s.PageModelAsync<SettingsViewModel>();
        // The name, card number and version come from the logged-in session.
        Assert.Equal("Anna Becker", settings.UserName);
        Assert.Equal("4711001", settings.CardNum);
        Assert.Equal("Ralvavex Version: 1.0.0", settings.Version);

        foreach (var theme in new[] { Theme.Dark, Theme.Light })
        {
            await s.DoAsync(() => settings.SelectedItem = theme);
            // On Android the menu is shown again and reopens Settings on the new theme.
            await s.UntilAsync(() => s.Top?.BindingContext is SettingsViewModel vm && vm != settings);
            settings = await s.PageModelAsync<SettingsViewModel>();
            // The requested theme follows the choice, and the new page's index points at that
            // theme in AvailableThemes.
            Assert.Equal(theme.AppTheme, s.OnUi(() => Application.Current!.RequestedTheme));
            Assert.Equal(Theme.AvailableThemes.IndexOf(theme), settings.SelectedIndex);
        }
    }

    [Fact]
    public async Task Logout_returns_to_Login_empties_the_store_and_cache_and_unregisters_push()
    {
        await using var s = await AppSession.StartAsync("4711001", "Ralvavex#1");
        var member = s.Store.ByCard("4711001");
        // After login, one push registration exists on the server. The count is read under the
        // store lock.
        await s.UntilAsync(() => { lock (s.Store.Sync) return member.PushRegistrations.Count == 1; });

        var more = await MoreAsync(s);
        await SelectAsync(s, more, NavType.Logout);
        var login = await s.PageModelAsync<LoginViewModel>();
        var cache = s.Services.GetRequiredService<ICachingService>();
        // Logout removes the card number, password and token from the login cache, as well as the
        // user, the rewards and the push token.
        Assert.Null(cache.GetLoginValue<string>("CardNum"));
        Assert.Null(cache.GetLoginValue<string>("Password"));
        Assert.Null(cache.GetLoginValue<string>("Token"));
        Assert.Null(cache.GetUser());
        Assert.Null(cache.GetRewards());
        Assert.Null(cache.GetSettingsValue<string>("PushToken"));
        // The server's registration is removed too, possibly after the Login page shows, so the
        // test waits for it.
        await s.UntilAsync(() => { lock (s.Store.Sync) return member.PushRegistrations.Count == 0; });

        await s.DoAsync(() => { login.UserName = "4711001"; login.Password = "Ralvavex#1"; });
        // Logging in again leads back to the tab and registers for push once more.
        await s.TapAsync(login.LoginTappedCommand);
        await s.UntilAsync(() => s.Location.StartsWith("//Tabs/Ralvavex") && !s.Location.Contains("User/"));
        await s.UntilAsync(() => { lock (s.Store.Sync) return member.PushRegistrations.Count == 1; });
    }

    [Fact]
    public async Task Contact_sends_the_message_to_the_server_and_refuses_a_blank_one()
    {
        await using var s = await AppSession.StartAsync("4711001", "Ralvavex#1");
        await SelectAsync(s, await MoreAsync(s), NavType.Contact);
        var contact = await s.PageModelAsync<ContactViewModel>();
        Assert.Equal("Anna Becker\nanna.becker@example.org", contact.ContactNameEmail);

        // Input of only spaces counts as blank: a notice asks for the request and nothing reaches
        // the server.
        await s.DoAsync(() => contact.Input = "  ");
        await s.TapAsync(contact.SendCommand);
        Assert.Contains("Bitte geben Sie Ihr Anliegen an", await s.AnswerAsync());
        Assert.Empty(s.Store.Activities);

        await s.DoAsync(() => contact.Input = "Mein Beleg fehlt.");
        await s.TapAsync(contact.SendCommand);
        // The answer dialog is dismissed. The message is stored with the card number, the input is
        // emptied, and the command can run again.
        await s.AnswerAsync();
        Assert.True(contact.SendStatus);
        Assert.Equal("", contact.Input);
        var sent = Assert.Single(s.Store.Activities);
        Assert.Equal(("Mein Beleg fehlt.", "4711001"), (sent.Request, sent.CardNum));
        Assert.True(contact.SendCommand.CanExecute(null));
    }

    [Fact]
    public async Task Legal_FAQ_and_other_apps_show_the_servers_data_and_an_app_opens_its_store()
    {
        await using var s = await AppSession.StartAsync("4711001", "Ralvavex#1");
        var more = await MoreAsync(s);
        await SelectAsync(s, more, NavType.Law);
        var legal = await s.PageModelAsync<LegalViewModel>();
        // The legal pages load after the page opens. Six are served, and the page is no longer
        // busy once they arrive.
        await s.UntilAsync(() => legal.Pages?.Count == 6);
        Assert.False(legal.IsBusy);
        Assert.Contains("Beispiel GmbH", legal.Pages[0].Html);
        Assert.Contains("Teilnahmebedingungen Ralvavex", legal.Pages[3].Html);
        await s.DoAsync(() => Shell.Current.GoToAsync(".."));

        await SelectAsync(s, await s.PageModelAsync<MoreViewModel>(), NavType.Faq);
        var faq = await s.PageModelAsync<FaqViewModel>();
        // The FAQ page's HTML loads after the page opens, so the test waits for a known question.
        await s.UntilAsync(() => faq.Page?.Html?.Contains("Wie sammle ich Punkte?") == true);
        await s.DoAsync(() => Shell.Current.GoToAsync(".."));

        await SelectAsync(s, await s.PageModelAsync<MoreViewModel>(), NavType.Help);
        // The help pages are read without a wait, and there are ten of them.
        Assert.Equal(10, (await s.PageModelAsync<HelpViewModel>()).Pages.Count);
        await s.DoAsync(() => Shell.Current.GoToAsync(".."));

        await SelectAsync(s, await s.PageModelAsync<MoreViewModel>(), NavType.More);
        var apps = await s.PageModelAsync<MoreAppsViewModel>();
        // Two apps are served once the refresh has ended.
        await s.UntilAsync(() => !apps.IsRefreshing && apps.AppList?.Count == 2);
        Assert.Equal(["Agrar Wetter", "Pflanzenschutz Berater"], apps.AppList.Select(a => a.Name));
        var printed = await PrintedAsync(() => s.TapAsync(apps.GetAppDetailsCommand, apps.AppList[0]));
        // Tapping an app hands a market link with its Play Store id to the launcher.
        Assert.Contains($"[launcher] opens market://details/?id={apps.AppList[0].PlayStoreId}", printed);
    }

    private static async Task<SettingsViewModel> SettingsAsync(AppSession s)
    {
        await SelectAsync(s, await MoreAsync(s), NavType.Settings);
        return await s.PageModelAsync<SettingsViewModel>();
    }

    [Fact]
    public async Task The_chosen_theme_is_stored_switches_the_menu_icons_and_holds_at_the_next_start()
    {
        await using var s = await AppSession.StartAsync("4711001", "Ralvavex#1");
        var settings = await SettingsAsync(s);
        // After a fresh login the System theme is selected.
        Assert.Equal(Theme.AvailableThemes.IndexOf(Theme.System), settings.SelectedIndex);
        await s.DoAsync(() => settings.SelectedItem = Theme.Dark);
        await s.UntilAsync(() => s.Top?.BindingContext is SettingsViewModel vm && vm != settings);
        // The choice is stored in the settings service.
        Assert.Equal(Theme.Dark, s.Services.GetRequiredService<ISettingsService>().AppTheme);

        var more = await MoreAsync(s);
        // Every More menu icon switches to its dark variant.
        Assert.All(more.ItemList.SelectMany(g => g), i => Assert.EndsWith("_dark.png", i.Image));

        // After a relaunch the app starts dark, and Settings shows Dark as selected.
        await s.LaunchAsync();
        await s.UntilAsync(() => s.Location.StartsWith("//Tabs/Ralvavex"));
        Assert.Equal(AppTheme.Dark, s.OnUi(() => Application.Current!.RequestedTheme));
        settings = await SettingsAsync(s);
        Assert.Equal(Theme.AvailableThemes.IndexOf(Theme.Dark), settings.SelectedIndex);
    }

    [Fact]
    public async Task Logout_from_Settings_resets_the_theme_and_the_next_start_opens_Login()
    {
        await using var s = await AppSession.StartAsync("4711001", "Ralvavex#1");
        var settings = await SettingsAsync(s);
        await s.DoAsync(() => settings.SelectedItem = Theme.Dark);
        await s.UntilAsync(() => s.Top?.BindingContext is SettingsViewModel vm && vm != settings);

        // Logout from the reopened Settings page resets the stored theme to System, and the
        // requested theme is then Light.
        await s.TapAsync((await s.PageModelAsync<SettingsViewModel>()).LogoutCommand);
        await s.PageModelAsync<LoginViewModel>();
        Assert.Equal(Theme.System, s.Services.GetRequiredService<ISettingsService>().AppTheme);
        Assert.Equal(AppTheme.Light, s.OnUi(() => Application.Current!.RequestedTheme));

        // With no stored login, the next start opens the Login page.
        await s.LaunchAsync();
        await s.PageModelAsync<LoginViewModel>();
        Assert.EndsWith("User/Login", s.Location);
    }
}
