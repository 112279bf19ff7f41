/*
 * Shows one app content page as HTML inside the app and records in settings that it was seen.
 * Navigation hands the page over as "AppNewsData"; ApplyQueryAttributes renders it and saves a
 * seen entry at once. Each later toggle of DontShowPageAgain saves again through the generated
 * change hook. Links that leave the web view's own content are cancelled there and opened through
 * IOpenUrlService.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using ELNORO.Data.Models.Apps;
using ELNORO.Ralvavex.Classes;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.OpenUrl;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;

namespace ELNORO.Ralvavex.ViewModels;

public partial class AppNewsViewModel : ViewModelBase
{
    private readonly IOpenUrlService _openUrlService;
    /// <summary>
    /// Null until a page arrives through the query; SaveSeenAppPage does nothing while it is null.
    /// </summary>
    private AppContentPage? _appContentPage;

    [ObservableProperty]
    [NotNull] [AllowNull]
    private string _pageHtml;

    [ObservableProperty]
    private bool _showDontShowPageAgain;

    [ObservableProperty]
    private string _dontShowPageAgainText = "Nicht mehr anzeigen";

    [ObservableProperty]
    private bool _dontShowPageAgain;

    public AppNewsViewModel(IOpenUrlService openUrlService, INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
    {
        _openUrlService = openUrlService;
    }

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query is null)
        {
            return;
        }

        if (query.TryGetValue("AppNewsData", out object? value) && value is AppContentPage appContentPage)
        {
            _appContentPage = appContentPage;
            Title = appContentPage.Name;
            PageHtml = (appContentPage.Content ?? "").AddHtmlBodyUtf8(appContentPage.StyleSheet);
            // A page marked ShowAlways comes back whatever is chosen, so the choice is not offered.
            ShowDontShowPageAgain = !appContentPage.ShowAlways;
            // Saving on arrival stamps LastSeenDate even if the user never touches the switch;
            // DontShowAgain is still false at that point for a fresh view model.
            SaveSeenAppPage();
        }
    }

    partial void OnDontShowPageAgainChanged(bool value)
    {
        SaveSeenAppPage();
    }

    [RelayCommand]
    private async Task CloseTappedAsync()
    {
        await NavigationService.PopAsync();
    }

    [RelayCommand]
    private async Task WebNavigateAsync(WebNavigatingEventArgs param)
    {
        // Only absolute, non-file URLs are diverted; relative and file URLs load in the web view
        // as usual.
        if (param != null && Uri.TryCreate(param.Url, UriKind.Absolute, out Uri? uri) && uri.Scheme != Uri.UriSchemeFile)
        {
            param.Cancel = true;
            await _openUrlService.OpenUrl(param.Url);
        }
    }

    /// <summary>
    /// Records the page as seen today, as NavigationService reads it before showing a page again.
    /// </summary>
    private void SaveSeenAppPage()
    {
        if (_appContentPage == null)
        {
            return;
        }

        List<SeenAppPage> seenAppPages = SettingsService.SeenAppPages ?? [];
        // Removing before adding keeps one entry per page Id: with entries for Ids 3 and 7, seeing
        // page 7 again leaves 3 and a fresh 7. Reassigning the list below runs the settings
        // setter, which editing the returned list alone would not.
        seenAppPages.RemoveAll(p => p.Id == _appContentPage.Id);
        seenAppPages.Add(new SeenAppPage
        {
            Id = _appContentPage.Id,
            PageDate = _appContentPage.Date,
            LastSeenDate = DateTime.Now,
            DontShowAgain = DontShowPageAgain
        });
        SettingsService.SeenAppPages = seenAppPages;
    }
}
