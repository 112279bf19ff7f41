using System.Globalization;

namespace ELNORO.Ralvavex.Converters;

public class SaisonPunkteConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Shows the booking's bonus code as it is, without surrounding blanks.
        return value is string code ? code.Trim() : value;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
