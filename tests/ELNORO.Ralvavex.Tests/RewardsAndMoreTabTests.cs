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
        await s.UntilAsync(() => !rewards.IsRefreshing && rewards.RewardItems?.Count == 2);
        Assert.Equal(["Monatsprämie", "Haus & Hof"], rewards.RewardItems.Select(g => g.Name));
        Assert.Equal([1500, 900, 22000], rewards.RewardItems[1].Select(r => r.Points));
        Assert.True(rewards.RewardItems[1].Last().IsLast);

        lock (s.Store.Sync) s.Store.RewardGroups[1].Rewards.RemoveAt(0);
        await s.TapAsync(rewards.UpdateDataCommand);
        Assert.Equal([900, 22000], rewards.RewardItems[1].Select(r => r.Points));

        var printed = await PrintedAsync(() => s.TapAsync(rewards.LinkTabbedCommand));
        Assert.Contains($"[launcher] opens {new Uri(SettingsService.RalvavexShopUrl)}", printed);
    }

    [Fact]
    public async Task Every_More_entry_opens_its_page_or_hands_the_store_to_mail_and_launcher()
    {
        await using var s = await AppSession.StartAsync("4711001", "Ralvavex#1");
        var more = await MoreAsync(s);
        foreach (var (type, page) in new[] { (NavType.Settings, typeof(SettingsViewModel)), (NavType.Contact, typeof(ContactViewModel)),
                     (NavType.Law, typeof(LegalViewModel)), (NavType.Help, typeof(HelpViewModel)), (NavType.Faq, typeof(FaqViewModel)),
                     (NavType.More, typeof(MoreAppsViewModel)) })
        {
            await SelectAsync(s, more, type);
            await s.UntilAsync(() => s.Top?.BindingContext?.GetType() == page);
            await s.DoAsync(() => Shell.Current.GoToAsync(".."));
            more = await s.PageModelAsync<MoreViewModel>();
        }

        var printed = await PrintedAsync(async () =>
        {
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
        Assert.Equal("Anna Becker", settings.UserName);
        Assert.Equal("4711001", settings.CardNum);
        Assert.Equal("Ralvavex Version: 1.0.0", settings.Version);

        foreach (var theme in new[] { Theme.Dark, Theme.Light })
        {
            await s.DoAsync(() => settings.SelectedItem = theme);
            // On Android the menu is shown again and reopens Settings on the new theme.
            await s.UntilAsync(() => s.Top?.BindingContext is SettingsViewModel vm && vm != settings);
            settings = await s.PageModelAsync<SettingsViewModel>();
            Assert.Equal(theme.AppTheme, s.OnUi(() => Application.Current!.RequestedTheme));
            Assert.Equal(Theme.AvailableThemes.IndexOf(theme), settings.SelectedIndex);
        }
    }
}
