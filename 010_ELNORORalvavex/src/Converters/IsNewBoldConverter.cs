/*
 * Only a boxed true gives Bold; false, null or any other value gives None. ConvertBack throws, so
 * the binding must be one-way.
 */
using System.Globalization;

namespace ELNORO.Ralvavex.Converters;

public class IsNewBoldConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is true ? FontAttributes.Bold : FontAttributes.None;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
