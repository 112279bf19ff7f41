using System.Globalization;

namespace ELNORO.Ralvavex.Converters;

public class EqualityToBooleanConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // True when the bound value equals the parameter, e.g. the current cashback state.
        return Equals(value, parameter);
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
