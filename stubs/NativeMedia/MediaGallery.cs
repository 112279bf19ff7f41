// Stand-in for NativeMedia's MediaGallery: this device has no camera, and its photo gallery is the
// jpg/jpeg/png files of GalleryFolder, which the host sets.
namespace NativeMedia;

public static class MediaGallery
{
    /// <summary>For the host: the folder whose images make up the gallery; null means an empty gallery.</summary>
    public static string? GalleryFolder { get; set; }

    public static bool CheckCapturePhotoSupport() => false;

    /// <summary>There is no camera, so no photo is ever taken: the result is null.</summary>
    public static Task<IMediaFile?> CapturePhotoAsync(CancellationToken token = default) =>
        Task.FromResult<IMediaFile?>(null);

    /// <summary>
    /// "Picks" the gallery's images in file-name order, at most request.SelectionLimit of them.
    /// </summary>
    public static Task<MediaPickResult> PickAsync(MediaPickRequest request, CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();

        var folder = GalleryFolder;
        if (!request.Types.Contains(MediaFileType.Image) || string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
        {
            return Task.FromResult(new MediaPickResult([]));
        }

        var files = Directory.EnumerateFiles(folder)
            .Where(path => MediaFile.ContentTypeOf(path) is not null)
            .Order(StringComparer.OrdinalIgnoreCase)
            .Take(request.SelectionLimit)
            .Select(path => (IMediaFile)new MediaFile(path))
            .ToArray();

        return Task.FromResult(new MediaPickResult(files));
    }
}
