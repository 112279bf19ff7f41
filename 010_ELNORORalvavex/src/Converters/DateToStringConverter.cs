using System.Globalization;

namespace ELNORO.Ralvavex.Converters;

public class DateToStringConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // German date, e.g. 03.11.2024; anything that is not a date is returned unchanged.
        return value is DateTime date ? date.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) : value;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
