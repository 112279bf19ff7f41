/*
 * Drives the app's News tab and its in-app news pages end to end through an AppSession, which logs
 * in against an in-memory server store and lets each test tap commands, move the Shell and wait
 * for the UI. The helpers log in, close the in-app news page that the login brings up, and open
 * the News list. The tests then seed the store under its Sync lock, refresh or raise a push, and
 * assert unread marks, the app badge count and the Shell location. The last tests send content
 * pages straight through the messenger to check which in-app news page is shown and when a page
 * that was already seen comes back.
 */
using CommunityToolkit.Maui.ApplicationModel;
using CommunityToolkit.Mvvm.Messaging;
using ELNORO.Data.Models.Apps;
using ELNORO.Ralvavex.Messages;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels;
using ELNORO.Ralvavex.ViewModels.News;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Firebase.CloudMessaging;
using WelvaZoService;

namespace ELNORO.Ralvavex.Tests;

public class NewsTabTests
{
    /// <summary>Logs in as 4711001, closes the in-app news page the login brings and opens the News tab.</summary>
    private static async Task<(AppSession, NewsListViewModel)> NewsAsync()
    {
        var s = await AppSession.StartAsync("4711001", "Ralvavex#1");
        await s.TapAsync((await s.PageModelAsync<AppNewsViewModel>()).CloseTappedCommand);
        return (s, await OpenNewsAsync(s));
    }

    private static async Task<NewsListViewModel> OpenNewsAsync(AppSession s)
    {
        await s.DoAsync(() => Shell.Current.GoToAsync("//Tabs/News"));
        var vm = await s.PageModelAsync<NewsListViewModel>();
        // Waits until the first load has filled the list and the refresh has ended, so no
        // assertion runs against an empty or half-loaded list. If the store had no news, this wait
        // would never end.
        await s.UntilAsync(() => vm.NewsList?.Count > 0 && !vm.IsRefreshing);
        return vm;
    }

    /// <summary>
    /// Single throws if the id is missing or appears twice, so a test fails at once on a list that
    /// lost or doubled an item.
    /// </summary>
    private static NewsItem Item(NewsListViewModel vm, string id) => vm.NewsList.Single(n => n.Id == id);

    /// <summary>
    /// Gives the ids of the items still marked new, in list order. In the tests below the app badge
    /// always matches this count.
    /// </summary>
    private static string[] Unread(NewsListViewModel vm) => vm.NewsList.Where(n => n.IsNew).Select(n => n.Id).ToArray();

    private static void AddNews(AppSession s, string id, string headline)
    {
        // Every store edit in these tests takes the store's Sync lock while the app reads the same
        // store. The item is dated one hour back, and the refresh tests expect it at the top of
        // the list.
        lock (s.Store.Sync)
            s.Store.News.Add(new NewsSeed { Id = id, Date = DateTime.Now.AddHours(-1), Headline = headline, Text = "<p>Neu.</p>" });
    }

    /// <summary>
    /// Raises a notification tap through the Firebase plugin, the path a tapped push takes. The
    /// dictionary is the push's data payload, and its pushType and pushId keys decide what opens.
    /// </summary>
    private static Task PushAsync(AppSession s, Dictionary<string, string> data) =>
        s.DoAsync(() => CrossFirebaseCloudMessaging.Current.RaiseNotificationTapped(new FCMNotification(data)));

    [Fact]
    public async Task The_list_marks_unread_news_an_opened_item_shows_its_HTML_and_is_read_mark_all_and_refresh()
    {
        var (s, vm) = await NewsAsync();
        await using var _ = s;
        // The seeded store serves four items, two of them unread, and the badge shows that count
        // of 2.
        Assert.Equal(["n1", "n2", "n3", "n4"], vm.NewsList.Select(n => n.Id));
        Assert.Equal(["n1", "n2"], Unread(vm));
        Assert.Equal(2u, Badge.Default.Count);
        // The image of n1 arrives after the list, so the test waits for it. n2 has no image and
        // stays null.
        await s.UntilAsync(() => Item(vm, "n1").Image?.Length > 0);
        Assert.Null(Item(vm, "n2").Image);

        // Opening n2 shows its HTML on the detail page and marks it read, which lowers the badge
        // from 2 to 1 before the test goes back.
        await s.TapAsync(vm.GetNewsDetailsCommand, Item(vm, "n2"));
        var item = await s.PageModelAsync<NewsItemViewModel>();
        Assert.EndsWith("News/NewsItem", s.Location);
        Assert.Contains("Neue Prämien im Katalog", item.NewsHtml);
        Assert.Equal(1u, Badge.Default.Count);
        await s.DoAsync(() => Shell.Current.GoToAsync(".."));
        Assert.Equal(["n1"], Unread(vm));

        // Mark all clears every unread flag and sets the badge to 0.
        await s.TapAsync(vm.MarkReadCommand);
        Assert.Empty(Unread(vm));
        Assert.Equal(0u, Badge.Default.Count);

        // After n6 is added on the server, a refresh puts it first as the only unread item, and
        // the badge goes back to 1.
        AddNews(s, "n6", "Frisch eingetroffen");
        await s.TapAsync(vm.UpdateDataCommand);
        Assert.Equal("n6", vm.NewsList[0].Id);
        Assert.Equal(["n6"], Unread(vm));
        Assert.Equal(1u, Badge.Default.Count);
    }

    [Fact]
    public async Task A_link_in_a_news_item_opens_outside_and_a_video_link_opens_the_video_page()
    {
        var (s, vm) = await NewsAsync();
        await using var _ = s;
        await s.TapAsync(vm.GetNewsDetailsCommand, Item(vm, "n2"));
        await s.PageModelAsync<NewsItemViewModel>();
        // The web view on the detail page is found on the UI thread, and calling its Navigating
        // hook stands in for a tap on a link. kept holds the hook's result; true means the web
        // view's own navigation is cancelled, so the item page stays.
        var web = s.OnUi(() => s.Top.GetVisualTreeDescendants().OfType<WebView>().Single());
        var kept = false;
        Task Follow(string url) => s.DoAsync(() => kept = ((IWebView)web).Navigating(WebNavigationEvent.NewPage, url));

        // The host prints what the launcher is given. Console.Out is swapped for a writer and
        // restored in finally, even if the navigation throws.
        var console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try { await Follow("https://www.example.org/praemien"); }
        finally { Console.SetOut(console); }
        Assert.True(kept);
        Assert.Contains("[launcher] opens https://www.example.org/praemien", printed.ToString());
        Assert.EndsWith("News/NewsItem", s.Location);

        // A link to an .mp4 file does not go to the launcher. It opens the in-app video page under
        // NewsItem, which holds that URL.
        await Follow("https://www.example.org/videos/akku-bohrschrauber.mp4");
        var video = await s.PageModelAsync<VideoViewModel>();
        Assert.True(kept);
        Assert.EndsWith("NewsItem/Video", s.Location);
        Assert.Equal("https://www.example.org/videos/akku-bohrschrauber.mp4", video.VideoUrl);
    }

    [Fact]
    public async Task The_in_app_news_page_for_this_version_shows_once_and_dont_show_again_keeps_it_away_next_start()
    {
        await using var s = await AppSession.StartAsync("4711001", "Ralvavex#1");
        var news = await s.PageModelAsync<AppNewsViewModel>();
        // The newer page is for version 2.0.0 and up; the app is 1.0.0.
        Assert.Equal("Neu in dieser Version", news.Title);
        Assert.Contains("Punkte können ausgezahlt werden", news.PageHtml);
        Assert.True(news.ShowDontShowPageAgain);
        // Ticking "don't show again" before closing records the page as dismissed in SeenAppPages.
        await s.DoAsync(() => news.DontShowPageAgain = true);
        await s.TapAsync(news.CloseTappedCommand);
        Assert.DoesNotContain("AppNews", s.Location);

        // The next start is on a later day.
        var settings = s.Services.GetRequiredService<ISettingsService>();
        // Moves every stored LastSeenDate back by one day, so the relaunch counts as a later day.
        // The list is assigned back so that the settings setter stores the change.
        settings.SeenAppPages = settings.SeenAppPages.Select(p => { p.LastSeenDate = p.LastSeenDate.AddDays(-1); return p; }).ToList();
        await s.LaunchAsync();
        // After the relaunch the app lands on the Ralvavex tab. SettleAsync lets pending
        // navigation finish before the test checks that no AppNews page opened.
        await s.UntilAsync(() => s.Location.StartsWith("//Tabs/Ralvavex"));
        await s.SettleAsync();
        Assert.DoesNotContain("AppNews", s.Location);
    }

    [Fact]
    public async Task A_push_opens_its_news_item_and_one_without_pushType_does_nothing()
    {
        var (s, vm) = await NewsAsync();
        await using var _ = s;
        // Leaves the News tab, so the push has to navigate back there itself.
        await s.DoAsync(() => Shell.Current.GoToAsync("//Tabs/Ralvavex"));

        // A push with pushType News and an item id opens that item and marks it read, which leaves
        // only n2 unread.
        await PushAsync(s, new() { ["pushId"] = "n1", ["pushType"] = "News" });
        var item = await s.PageModelAsync<NewsItemViewModel>();
        Assert.EndsWith("News/NewsItem", s.Location);
        Assert.Contains("Die Frühjahrsaktion ist gestartet", item.NewsHtml);
        Assert.Equal(["n2"], Unread(vm));

        await s.DoAsync(() => Shell.Current.GoToAsync("//Tabs/Ralvavex"));
        // A push without pushType is ignored: the location stays on the Ralvavex tab and n2 stays
        // unread.
        await PushAsync(s, new() { ["pushId"] = "n2" });
        Assert.Equal("//Tabs/Ralvavex", s.Location);
        Assert.Equal(["n2"], Unread(vm));
    }

    [Fact]
    public async Task A_push_for_news_not_yet_loaded_reloads_the_list_and_an_unknown_one_opens_a_notice()
    {
        var (s, vm) = await NewsAsync();
        await using var _ = s;
        // n7 exists on the server but not in the loaded list, so the push has to load the list
        // again before it can open the item. Opening it then marks it read.
        AddNews(s, "n7", "Per Push gemeldet");

        await PushAsync(s, new() { ["pushId"] = "n7", ["pushType"] = "News" });
        var item = await s.PageModelAsync<NewsItemViewModel>();
        Assert.Contains("Per Push gemeldet", item.NewsHtml);
        Assert.False(Item(vm, "n7").IsNew);

        await s.DoAsync(() => Shell.Current.GoToAsync(".."));
        // An id the server does not know still opens a detail page, whose HTML holds a notice. The
        // test waits for that view model on top and then reads it on the UI thread.
        await PushAsync(s, new() { ["pushId"] = "n99", ["pushType"] = "News" });
        await s.UntilAsync(() => s.Top.BindingContext is NewsItemViewModel);
        Assert.Contains("Die Meldungen liegt leider nicht vor", ((NewsItemViewModel)s.OnUi(() => s.Top.BindingContext)).NewsHtml);
    }

    [Fact]
    public async Task A_refresh_keeps_read_marks_and_drops_news_gone_from_the_server_and_a_restart_keeps_them()
    {
        var (s, vm) = await NewsAsync();
        await using var _ = s;
        // Opening n1 marks it read locally. After that n4 is deleted on the server and n6 is
        // added.
        await s.TapAsync(vm.GetNewsDetailsCommand, Item(vm, "n1"));
        await s.PageModelAsync<NewsItemViewModel>();
        await s.DoAsync(() => Shell.Current.GoToAsync(".."));
        lock (s.Store.Sync)
            s.Store.News.RemoveAll(n => n.Id == "n4");
        AddNews(s, "n6", "Frisch eingetroffen");

        // The server still sends n1 as new.
        await s.TapAsync(vm.UpdateDataCommand);
        // After the refresh, n4 is gone and n6 comes first. n1 keeps its local read mark although
        // the server still sends it as new, so two items stay unread and the badge shows 2.
        Assert.Equal(["n6", "n1", "n2", "n3"], vm.NewsList.Select(n => n.Id));
        Assert.Equal(["n6", "n2"], Unread(vm));
        Assert.Equal(2u, Badge.Default.Count);

        // Relaunching and opening the list again gives the same marks and badge, so the read marks
        // outlive the session's view models.
        await s.LaunchAsync();
        vm = await OpenNewsAsync(s);
        Assert.Equal(["n6", "n2"], Unread(vm));
        Assert.Equal(2u, Badge.Default.Count);
    }

    /// <summary>
    /// Builds a live content page with a new id, whose HTML and title come from its name and whose
    /// date is daysAgo days back. min and max are the version bounds; null means no bound.
    /// </summary>
    private static AppContentPage Page(string name, int daysAgo, string min = null, string max = null, string type = "AppNews", bool showAlways = false) =>
        new() { Id = Guid.NewGuid(), Name = name, Type = type, Content = $"<p>{name}</p>", Date = DateTime.Now.AddDays(-daysAgo), MinVersion = min, MaxVersion = max, Live = true, ShowAlways = showAlways };

    /// <summary>Sends loaded content pages as the repository does; returns the in-app news page then on top, or null.</summary>
    private static async Task<AppNewsViewModel> PagesLoadedAsync(AppSession s, params AppContentPage[] pages)
    {
        // Wraps a copy of the pages in a ServiceResult, as the loaded pages arrive from the
        // repository. It then reads the top page's binding context on the UI thread; anything
        // other than an AppNewsViewModel gives null.
        await s.DoAsync(() => WeakReferenceMessenger.Default.Send(new AppContentPagesChangedMessage(new ServiceResult<List<AppContentPage>>([.. pages]))));
        return s.OnUi(() => s.Top.BindingContext) as AppNewsViewModel;
    }

    [Fact]
    public async Task The_newest_AppNews_page_within_the_version_range_is_shown()
    {
        var (s, _) = await NewsAsync();
        await using var __ = s;
        // The app is at version 1.0.0. The FAQ page has the wrong type, "Ab 1.0.1" starts above
        // the app version and "Bis 0.9" ends below it. Of the two pages left, the unreadable one
        // (3 days old) is newer than "Ohne Grenzen" (4 days old). Its unreadable minimum does not
        // exclude it, so it is the page shown.
        var shown = await PagesLoadedAsync(s,
            Page("Hilfe", 0, type: "FAQ"),
            Page("Ab 1.0.1", 1, min: "1.0.1"),
            Page("Bis 0.9", 2, max: "0.9.0"),
            Page("Unlesbar bis 1.0.0", 3, min: "eins", max: "1.0.0"),
            Page("Ohne Grenzen", 4));
        Assert.Equal("Unlesbar bis 1.0.0", shown?.Title);
        Assert.EndsWith("News/AppNews", s.Location);
    }

    [Fact]
    public async Task A_seen_page_comes_back_a_day_later_unless_dismissed_for_good_ShowAlways_overrides_and_an_open_page_is_not_covered()
    {
        var (s, _) = await NewsAsync();
        await using var __ = s;
        // Each page gets a SeenAppPage record, and the existing records are kept. "today" was seen
        // today. "dismissed" and "always" were seen yesterday and dismissed. "again" was only seen
        // yesterday.
        AppContentPage today = Page("Heute gesehen", 1), dismissed = Page("Abgewählt", 2), always = Page("Immer", 3, showAlways: true), again = Page("Wieder", 4);
        var settings = s.Services.GetRequiredService<ISettingsService>();
        var yesterday = DateTime.Now.AddDays(-1);
        settings.SeenAppPages =
        [
            .. settings.SeenAppPages,
            new SeenAppPage { Id = today.Id, LastSeenDate = DateTime.Now },
            new SeenAppPage { Id = dismissed.Id, LastSeenDate = yesterday, DontShowAgain = true },
            new SeenAppPage { Id = always.Id, LastSeenDate = yesterday, DontShowAgain = true },
            new SeenAppPage { Id = again.Id, LastSeenDate = yesterday },
        ];

        // A page seen today and a dismissed page bring up nothing.
        Assert.Null(await PagesLoadedAsync(s, today, dismissed));

        // ShowAlways brings a dismissed page back and hides the don't-show-again option.
        var shown = await PagesLoadedAsync(s, today, dismissed, always);
        Assert.Equal("Immer", shown?.Title);
        Assert.False(shown.ShowDontShowPageAgain);
        // While that page is open, a further load does not replace it, and the same view model
        // stays on top.
        Assert.Same(shown, await PagesLoadedAsync(s, again));
        await s.TapAsync(shown.CloseTappedCommand);

        // Once the open page is closed, the page last seen yesterday is shown again.
        Assert.Equal("Wieder", (await PagesLoadedAsync(s, again))?.Title);
    }
}
