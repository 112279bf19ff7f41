/*
 * Holds the URL of a video to be shown. The URL arrives as the "Video" Shell query attribute. On
 * iOS, appearing waits ShortDelay first.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Devices;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;

namespace ELNORO.Ralvavex.ViewModels.News;

public partial class VideoViewModel : ViewModelBase
{
    [ObservableProperty] 
    [NotNull] [AllowNull]
    private string _videoUrl;

    public VideoViewModel(INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
    {
        Title = "Video";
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

        // Only a string value is taken. A missing key or any other type leaves VideoUrl at its
        // previous value.
        if (query.TryGetValue("Video", out object? value))
        {
            if (value is string videoUrl)
            {
                VideoUrl = videoUrl;
            }
        }
        
        // Emptied in every case, also when no video was passed; read-only
        // ShellNavigationQueryParameters are single-use and throw on Clear.
        if (!query.IsReadOnly) query.Clear();
    }
}
