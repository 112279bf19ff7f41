// Stand-in for CommunityToolkit.Maui's ByteArrayToImageSourceConverter: turns image bytes into an
// ImageSource; null bytes give no image.
using System.Globalization;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Converters;

public class ByteArrayToImageSourceConverter : BaseConverterOneWay<byte[]?, ImageSource?, object?>
{
    public override ImageSource? DefaultConvertReturnValue { get; set; } = null;

    public override ImageSource? ConvertFrom(byte[]? value, object? parameter, CultureInfo? culture)
    {
        if (value is null)
        {
            return null;
        }

        // Each load gets its own stream, so the source can be read more than once.
        return ImageSource.FromStream(() => new MemoryStream(value));
    }
}
