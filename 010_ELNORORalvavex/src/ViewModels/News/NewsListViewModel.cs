/*
 * Shows the news list from the repository cache and refreshes it from the network when
 * IsRefreshing or UpdateDataCommand asks for it. It also marks items read and opens an item's
 * detail page. A push message arrives as the "ActionData" query attribute and is held in _push
 * until UpdateModel next runs; UpdateModel then opens the matching item, or a fallback notice, and
 * clears _push. _initialized separates the first appearance, which starts a refresh, from later
 * ones, which only re-read the cache.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;

namespace ELNORO.Ralvavex.ViewModels.News;

public partial class NewsListViewModel : ViewModelBase
{
    private readonly IRepository _repository;
    private readonly IConnectivity _connectivity;
    /// <summary>
    /// Push waiting to be shown. ApplyQueryAttributes sets it, and UpdateModel consumes it after
    /// rebuilding the list.
    /// </summary>
    private PushMessage? _push;
    /// <summary>
    /// UpdateDataAsync passes this as forceUpdate. It becomes true before IsRefreshing is first
    /// raised, so every later refresh through the command is forced.
    /// </summary>
    private bool _initialized;

    [ObservableProperty]
    private bool _isRefreshing;

    [ObservableProperty]
    private ObservableCollection<NewsItem>? _newsList;

    [ObservableProperty] 
    [NotNull] [AllowNull]
    private NewsItem? _selectedItem;

    public NewsListViewModel(IRepository repository, IConnectivity connectivity, INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
    {
        _repository = repository;
        _connectivity = connectivity;
        Title = "News";

        // Fills the list from the cache only, with no network call. A null cached value leaves
        // NewsList null.
        UpdateModel(_repository.GetNewsList()?.Value);
    }

    [RelayCommand]
    private async Task GetNewsDetails(NewsItem value)
    {
        // Clearing SelectedItem below runs this command again with null.
        if (value is null || value.IsEmpty)
        {
            // Placeholder items (IsEmpty) do not open a detail page either.
            return;
        }

        // Flag abändern, und davon ausgehen das die Verbindung steht.
        if (value.IsNew)
        {
            // The read flag is changed in the repository and on the item. The list is then rebuilt
            // from the cache, so unread markers update before navigating.
            _repository.MarkNewsItemRead(value);
            value.IsNew = false;
            
            UpdateModel(_repository.GetNewsList()?.Value);
        }

        SelectedItem = null;

        ShellNavigationQueryParameters queryParameters = new()
        {
            { nameof(NewsItem), value }
        };
        
        // The detail page receives the item under the key "NewsItem".
        await NavigationService.NavigateToAsync("NewsItem", queryParameters);
    }

    [RelayCommand]
    private async Task UpdateDataAsync()
    {
        // IsBusy is true while UpdateData is fetching, so an overlapping refresh is ignored.
        if (IsBusy)
        {
            return;
        }
        
        await UpdateData(_initialized);
    }

    [RelayCommand]
    private Task MarkRead()
    {
        // Marks every item read in the repository, then rebuilds the list from the cache. This
        // runs synchronously, so a completed task is returned.
        _repository.MarkAllNewsItemsRead();
        UpdateModel(_repository.GetNewsList()?.Value);
        return Task.CompletedTask;
    }

    public override async Task AppearAsync()
    {
        // Bei mehr als einmal aufrufen nur die Daten aktuallisieren.
        if (_initialized)
        {
            // Later appearances do no network work. They only reflect cache changes, such as read
            // flags.
            UpdateModel(_repository.GetNewsList()?.Value);
            return;
        }

        _initialized = true;

        // Flackern verhindern
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            await Task.Delay(SettingsService.ShortDelay);
        }

        // The first appearance starts a refresh by raising IsRefreshing instead of calling
        // UpdateData directly.
        IsRefreshing = true;
    }

    public override async void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query is null)
        {
            return;
        }

        // Any value that is not a PushMessage gives null, so _push is cleared.
        _push = query.TryGetValue("ActionData", out object? value) ? value as PushMessage : null;
        // Emptied so the same push is not handled a second time; read-only
        // ShellNavigationQueryParameters are single-use and throw on Clear.
        if (!query.IsReadOnly) query.Clear();

        // Wenn ein Push über die Benachrichtigung aufgemacht wurde.
        if (_push?.Id != null)
        {
            // Wenn der Push nicht in der geladenen Liste gefunden wird, dann neu laden.
            if (NewsList?.FirstOrDefault(item => item.Id != null && item.Id.Equals(_push.Id)) == null)
            {
                // If the pushed item is not in the loaded list, a refresh is started. UpdateModel
                // then handles the pending push once new data arrives.
                IsRefreshing = true;
            }
            else
            {
                // If the item is already loaded, a non-forced update runs. Its UpdateModel call
                // opens the item. If there is no connection, UpdateModel is skipped and the push
                // stays pending.
                await UpdateData(false);
            }
        }
    }

    /// <summary>
    /// Fetches only when CheckConnectivity returns true and swallows any exception. The finally
    /// block always clears IsBusy and IsRefreshing, so the refresh indicator stops after offline or
    /// failed attempts too.
    /// </summary>
    private async Task UpdateData(bool forceUpdate)
    {
        try
        {
            if (await CheckConnectivity(_connectivity))
            {
                IsBusy = true;
                UpdateModel(await _repository.GetUpdatedNewsList(forceUpdate));
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            IsBusy = false;
            IsRefreshing = false;
        }
    }

    /// <summary>
    /// Replaces NewsList, flags the last item, and starts image loading. Then, if a push is
    /// pending, it marks that item read and navigates to it. It is async void, so callers do not
    /// wait for the navigation.
    /// </summary>
    private async void UpdateModel(List<NewsItem>? newsItems)
    {
        try
        {
            if (newsItems != null)
            {
                if (newsItems.Count > 0)
                {
                    // With three items, only the third gets IsLast set to true. An empty list is
                    // left unflagged.
                    newsItems.Last().IsLast = true;
                }

                NewsList = new ObservableCollection<NewsItem>(newsItems);
                // Not awaited. Images are filled in item by item after the list is already shown.
                GetImages();
            }

            // Push-Message verarbeiten.
            if (_push?.Id != null)
            {
                // Nachricht anzeigen
                NewsItem newsItem = NewsList?.FirstOrDefault(item => item?.Id != null && item.Id.Equals(_push.Id)) ?? 
                    new NewsItem()
                    {
                        Headline = "Nachricht",
                        Date = DateTime.Now,
                        IsNew = true,
                        Overhead = "Problem",
                        Id = "",
                        ImageUrl = "",
                        Text = "<p>Die Meldungen liegt leider nicht vor. Bitte besuchen sie die Webseite, dort finden Sie auch ältere Meldungen.</p>"
                    };
                // Cleared before the recursive UpdateModel call below, so that call skips this
                // branch and the push is handled only once.
                _push = null;
            
                // The fallback notice is also passed to MarkNewsItemRead.
                _repository.MarkNewsItemRead(newsItem);
                newsItem.IsNew = false;
            
                UpdateModel(_repository.GetNewsList()?.Value);
                
                await Task.Delay(SettingsService.ShortDelay);

                ShellNavigationQueryParameters queryParameters = new()
                {
                    { nameof(NewsItem), newsItem }
                };
                await NavigationService.NavigateToAsync("NewsItem", queryParameters);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Loads images one after another, skipping items with no ImageUrl and placeholder items. A
    /// null result leaves the item's Image unchanged.
    /// </summary>
    private async void GetImages()
    {
        if (NewsList != null)
        {
            foreach (NewsItem i in NewsList.Where(i => !string.IsNullOrEmpty(i.ImageUrl)))
            {
                if (!i.IsEmpty)
                {
                    // Rueckgabe.Value auch NULL möglich =(
                    Models.Cache.CacheData<byte[]>? data = await _repository.GetImage(i.ImageId, i.ImageUrl);
                    if (data != null)
                    {
                        i.Image = data.Value;
                    }
                }
            }
        }        
    }
}
