/*
 * Shows image bytes passed in through navigation on a closeable page. ApplyQueryAttributes copies
 * a byte array found under "ImageData" into the observable Image property. The close command
 * navigates back one level, and on iOS AppearAsync waits a short configured delay.
 */
using CommunityToolkit.Maui;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Settings;

namespace ELNORO.Ralvavex.ViewModels.Base;

public partial class ImageViewModel : ViewModelBase
{
    [ObservableProperty] private byte[]? _image;

    public ImageViewModel(INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
    {

    }

    [RelayCommand]
    private async Task CloseTappedAsync()
    {
        await NavigationService.NavigateToAsync("..");
    }

    public override async Task AppearAsync()
    {
        if (DeviceInfo.Platform == DevicePlatform.iOS)
            await Task.Delay(SettingsService.ShortDelay);
    }


    public override void ApplyQueryAttributes(IDictionary<string, object?> query)
    {
        if (query is null) return;

        if (query.TryGetValue("ImageData", out var value))
        {
            // A value of any other type, or a null, leaves the previously shown image in place.
            if (value is byte[] image)
            {
                Image = image;
            }
        }

        // Emptying a writable dictionary leaves no entries for a later call to read again.
        if (!query.IsReadOnly) query.Clear();

    }
}
