/*
 * Renders one news item as a single HTML page and routes the link taps from its web view. The item
 * arrives as a query value keyed by the NewsItem type name. GetNewsHtml joins the overhead,
 * headline, optional teaser image, body text and one block per video, then wraps the result with
 * the news styling of AddHtmlBodyUtf8. Taps on .mp4 links open the in-app video page, and other
 * absolute links go to IOpenUrlService.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using ELNORO.Ralvavex.Classes;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.OpenUrl;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;

namespace ELNORO.Ralvavex.ViewModels.News;

public partial class NewsItemViewModel : ViewModelBase
{
    private readonly IOpenUrlService _openUrlService;

    [ObservableProperty]
    [NotNull] [AllowNull]
    private string _newsHtml;

    public NewsItemViewModel(IOpenUrlService openUrlService, INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
    {
        _openUrlService = openUrlService;
        Title = "News";
    }

    public override async Task AppearAsync()
    {
        // Flackern verhindern
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            await Task.Delay(SettingsService.ShortDelay);
        }
    }

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query is null)
        {
            return;
        }

        // The list marks the item read before it navigates here.
        if (query.TryGetValue(nameof(NewsItem), out object? value) && value is NewsItem newsItem)
        {
            // NewsHtml is replaced only when a NewsItem is passed; any other query leaves the
            // previous HTML.
            NewsHtml = GetNewsHtml(newsItem);
        }
    }

    [RelayCommand]
    private async Task WebNavigateAsync(WebNavigatingEventArgs param)
    {
        if (param != null && Uri.TryCreate(param.Url, UriKind.Absolute, out Uri? uri) && uri.Scheme != Uri.UriSchemeFile)
        {
            param.Cancel = true;

            // Video links play in the app, all other links open outside.
            if (uri.AbsolutePath.EndsWith(".mp4", StringComparison.OrdinalIgnoreCase))
            {
                await NavigationService.NavigateToAsync("Video", new ShellNavigationQueryParameters { { "Video", param.Url } });
            }
            else
            {
                await _openUrlService.OpenUrl(param.Url);
            }
        }
    }

    private static string GetNewsHtml(NewsItem newsItem)
    {
        // Class names as in the news preset of AddHtmlBody (type 1).
        string html = $"<h4 class=\"overhead\">{newsItem.Overhead}</h4><h1 class=\"header\">{newsItem.Headline}</h1>";
        // No img tag is written for a null or empty ImageUrl, so no empty image box shows.
        if (!string.IsNullOrEmpty(newsItem.ImageUrl))
        {
            html += $"<img class=\"teaser-img\" src=\"{newsItem.ImageUrl}\" />";
        }

        // Text is appended as it is, so any markup in it renders as HTML.
        html += newsItem.Text;

        // A null Videos list adds nothing. Each video adds a separator, its name, a linked
        // thumbnail, the date as dd.MM.yyyy, the duration and the description, and its .mp4 link
        // is what WebNavigateAsync then catches.
        foreach (Data.Models.Movie.Movie video in newsItem.Videos ?? [])
        {
            html += $"<hr class=\"separator\" /><div class=\"video-name\">{video.Name}</div>" +
                    $"<a href=\"{video.Mp4Link}\"><div class=\"video-image-container\"><img class=\"teaser-img\" src=\"{video.ThumbnailLink}\" /></div></a>" +
                    $"<div class=\"video-date\">{video.IssueDate:dd.MM.yyyy}</div><div class=\"video-duration\">{video.Duration}</div>" +
                    $"<div class=\"video-description\">{video.Description}</div>";
        }

        return html.AddHtmlBodyUtf8(type: 1);
    }
}
