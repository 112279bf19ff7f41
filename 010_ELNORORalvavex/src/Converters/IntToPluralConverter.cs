using System.Globalization;

namespace ELNORO.Ralvavex.Converters;

public class IntToPluralConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // The parameter is the plural ending, e.g. "e" for "Dokument" + "e"; one takes no ending.
        return value is int count && count != 1 ? parameter?.ToString() ?? string.Empty : string.Empty;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
