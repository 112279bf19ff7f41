// Stand-in for NativeMedia's IMediaFile: one picked file, read from disk.
namespace NativeMedia;

public interface IMediaFile : IDisposable
{
    string NameWithoutExtension { get; }

    /// <summary>The extension without the dot, e.g. "jpg".</summary>
    string Extension { get; }

    string ContentType { get; }

    Task<Stream> OpenReadAsync();
}

internal sealed class MediaFile : IMediaFile
{
    private readonly string _path;
    private bool _disposed;

    public MediaFile(string path)
    {
        _path = path;
        NameWithoutExtension = Path.GetFileNameWithoutExtension(path);
        Extension = Path.GetExtension(path).TrimStart('.');
        ContentType = ContentTypeOf(path)!;
    }

    public string NameWithoutExtension { get; }

    public string Extension { get; }

    public string ContentType { get; }

    public Task<Stream> OpenReadAsync()
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        return Task.FromResult<Stream>(File.OpenRead(_path));
    }

    public void Dispose() => _disposed = true;

    /// <summary>The image content type for the file's extension, or null if it is not a gallery image.</summary>
    internal static string? ContentTypeOf(string path) =>
        Path.GetExtension(path).ToLowerInvariant() switch
        {
            ".jpg" or ".jpeg" => "image/jpeg",
            ".png" => "image/png",
            _ => null,
        };
}
