/*
 * Lists apps from the repository and opens a chosen app's store page. The constructor starts a
 * first, unforced load. The first AppearAsync marks the view model initialized and sets
 * IsRefreshing, and after that, UpdateDataAsync forces the repository to refresh. Each loaded list
 * has its last item flagged, is published as AppList, and then has images fetched per app.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;

namespace ELNORO.Ralvavex.ViewModels.More;
// Inside the namespace, so it wins over the application class ELNORO.Ralvavex.App.
using App = ELNORO.Ralvavex.Models.App;

public partial class MoreAppsViewModel : ViewModelBase
{
  [ObservableProperty]
  private bool _isBusy;

  [ObservableProperty]
  private bool _isRefreshing;

  [ObservableProperty]
  private App? _selectedItem;

  [ObservableProperty]
  private ObservableCollection<App>? _appList;

  private readonly IRepository _repository;
  /// <summary>
  /// Stays false until the first AppearAsync, and UpdateDataAsync passes it to the repository as
  /// forceUpdate.
  /// </summary>
  private bool _initialized;

  [RelayCommand]
  private async Task GetAppDetailsAsync(App? value)
  {
    if (value != null)
    {
      string storeLink = DeviceInfo.Platform == DevicePlatform.iOS ? $"https://itunes.apple.com/de/app/id{value.AppStoreId}?mt=8&uo=4" : $"market://details?id={value.PlayStoreId}";
      if (await Launcher.CanOpenAsync(storeLink))
      {
        await Launcher.OpenAsync(storeLink);
      }
    }
    // The selection is cleared after every call, including a null item or a link that cannot be
    // opened.
    SelectedItem = null;
  }

  [RelayCommand]
  private async Task UpdateDataAsync()
  {
    // Skips the load while another one is running.
    if (IsBusy) return;
    await UpdateData(_initialized);
  }

  public MoreAppsViewModel(IRepository repository, INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
  {
    _repository = repository;
    Title = "Apps";
    UpdateData();
  }

  public override async Task AppearAsync()
  {
    if (_initialized) return;
    _initialized = true;
    if (DeviceInfo.Platform == DevicePlatform.iOS)
    {
      await Task.Delay(SettingsService.ShortDelay);
    }
    IsRefreshing = true;
  }

  private async Task UpdateData(bool forceUpdate = false)
  {
    IsBusy = true;
    List<App>? data = await _repository.GetUpdatedAppList(forceUpdate);
    IsRefreshing = false;
    if (data != null)
    {
      // Only the final app gets IsLast set, and an empty list sets none.
      if (data.Count > 0)
        data.Last().IsLast = true;
      SetData(data);
    }
    IsBusy = false;
  }

  private async void GetImages()
  {
    if (AppList != null)
    {
      // Apps without an ImageUrl are skipped and the rest are fetched one after another. An app
      // gets no image when GetImage returns null.
      foreach (App appItem in AppList.Where(i => !string.IsNullOrEmpty(i.ImageUrl)))
      {
        Models.Cache.CacheData<byte[]>? image = await _repository.GetImage(appItem.ImageId, appItem.ImageUrl);
        if (image != null)
        {
          appItem.Image = image.Value;
        }
      }
    }
  }

  private void SetData(List<App> data)
  {
    if (data != null)
    {
      AppList = new ObservableCollection<App>(data);
      GetImages();
    }
  }
}
