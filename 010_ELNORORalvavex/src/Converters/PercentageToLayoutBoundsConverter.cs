/*
 * Builds a Rect from a double X position and a "width,height" parameter string, with Y fixed at
 * 0.25. "AutoSize" or unreadable size text becomes -1.
 */
using System.Globalization;

namespace ELNORO.Ralvavex.Converters;

public class PercentageToLayoutBoundsConverter: IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is double percentWidth)
        {
            if (parameter is string paramString)
            {
                var parts = paramString.Split(',');
                // Only the first two parts are used, and any further parts are ignored.
                if (parts.Length >= 2)
                {
                    var widthPart = parts[0].Trim();
                    var heightPart = parts[1].Trim();

                    // Parsing uses the invariant culture, so the decimal point must be "."; for
                    // example, value 0.3 with parameter "0.1, AutoSize" gives Rect(0.3, 0.25, 0.1,
                    // -1).
                    var width = widthPart.Equals("AutoSize", StringComparison.OrdinalIgnoreCase) ? -1 :
                                double.TryParse(widthPart, NumberStyles.Any, CultureInfo.InvariantCulture, out var parsedWidth) ? parsedWidth : -1;

                    var height = heightPart.Equals("AutoSize", StringComparison.OrdinalIgnoreCase) ? -1 :
                                 double.TryParse(heightPart, NumberStyles.Any, CultureInfo.InvariantCulture, out var parsedHeight) ? parsedHeight : -1;

                    var centerY = 0.25;
                    return new Rect(percentWidth, centerY, width, height);
                }
            }
        }
        // A non-double value, a non-string parameter or fewer than two parts gives position 0,0
        // with both sizes -1.
        return new Rect(0,0, -1, -1);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
