/*
 * Shows a PDF that arrives through Shell navigation query attributes, either as raw bytes or as a
 * URL. ApplyQueryAttributes copies whichever values are valid into observable properties.
 * AppearAsync downloads through IRepository only when a URL is set and no bytes exist yet. As a
 * result, bytes passed in take precedence, and a later appear does not download again once data is
 * present.
 */
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace ELNORO.Ralvavex.ViewModels.Base;

public partial class PdfViewerViewModel : ViewModelBase
{
    private readonly IRepository _repository;

    [ObservableProperty]
    private byte[] _pdfDocumentStream;

    [ObservableProperty]
    private string _pdfUrl;

    public PdfViewerViewModel(IRepository repository, INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
    {
        _repository = repository;
    }

    [RelayCommand]
    private async Task CloseTappedAsync()
    {
        // The relative route ".." navigates back one level. The toolkit exposes this method as
        // CloseTappedCommand.
        await NavigationService.NavigateToAsync("..");
    }

    public override async Task AppearAsync()
    {
        // On iOS, loading waits SettingsService.ShortDelay first, which is 300 ms by default.
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            await Task.Delay(SettingsService.ShortDelay);
        }

        if (!string.IsNullOrEmpty(PdfUrl) && PdfDocumentStream == null)
        {
            PdfDocumentStream = await _repository.GetDownloadData(PdfUrl);
        }
    }

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query == null)
            return;

        if (query.TryGetValue("PdfUrl", out var attribute))
        {
            // A value of the wrong type is ignored and leaves the current URL unchanged.
            var url = attribute as string;
            if (url != null)
            {
                PdfUrl = url;
            }
        }

        if (query.TryGetValue("PdfData", out var data))
        {
            var stream = data as byte[];
            if (stream != null)
            {
                PdfDocumentStream = stream;
            }
        }

        if (!query.IsReadOnly) query.Clear();
    }
}
