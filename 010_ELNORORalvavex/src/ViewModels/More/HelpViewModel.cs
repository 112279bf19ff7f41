/*
 * Builds the help carousel's page list once, at construction, from ten numbered local JPEG images,
 * and picks an Android-specific image set when running on Android.
 */
using ELNORO.Ralvavex.Services.Navigation;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ELNORO.Ralvavex.ViewModels.More;
public partial class HelpViewModel : ViewModelBase
{
  [ObservableProperty]
  private bool _isBusy;

  [ObservableProperty]
  private int _currentPosition;

  [ObservableProperty]
  private ObservableCollection<ImageSource> _pages;

  public HelpViewModel(INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
  {
    Title = "Hilfe";
    LoadPages();
  }

  private void LoadPages()
  {
    List<ImageSource> data = new();
    for (int i = 1; i <= 10; i++)
    {
      // For i = 3 the name is hilfe_android_03.jpg on Android and hilfe_03.jpg elsewhere, because
      // the :00 format pads the number to two digits.
      data.Add(ImageSource.FromFile($"hilfe{(DeviceInfo.Platform == DevicePlatform.Android ? "_android" : "")}_{i:00}.jpg"));
    }
    Pages = new ObservableCollection<ImageSource>(data);
  }
}
