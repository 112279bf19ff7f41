// Stand-in for NativeMedia's pick request, pick result and media type.
namespace NativeMedia;

public enum MediaFileType
{
    Image,
}

public sealed class MediaPickRequest
{
    public MediaPickRequest(int selectionLimit = 1, params MediaFileType[] types)
    {
        SelectionLimit = Math.Max(selectionLimit, 1);
        Types = types.Length > 0 ? types : [MediaFileType.Image];
    }

    /// <summary>The most files one pick returns.</summary>
    public int SelectionLimit { get; }

    public MediaFileType[] Types { get; }
}

public sealed class MediaPickResult
{
    public MediaPickResult(IEnumerable<IMediaFile> files) => Files = files;

    public IEnumerable<IMediaFile> Files { get; }
}
