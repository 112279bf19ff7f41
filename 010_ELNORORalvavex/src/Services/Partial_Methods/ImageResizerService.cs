namespace ELNORO.Ralvavex.Services.Partial_Methods;

/// <summary>
/// Makes the thumbnails of scanned documents. Android and iOS scale with their own image codecs;
/// plain net10.0 has none, so there the bytes are kept as they are.
/// </summary>
public partial class ImageResizerService
{
    public byte[] ResizeImage(byte[] imageData, float width, float height)
    {
        return imageData;
    }
}
