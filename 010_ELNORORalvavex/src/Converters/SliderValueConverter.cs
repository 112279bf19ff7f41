/*
 * Pulls NewValue out of a slider's ValueChangedEventArgs. Any other input gives 0.0.
 */
using System.Globalization;

namespace ELNORO.Ralvavex.Converters;

public class SliderValueConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is ValueChangedEventArgs valueChanged)
        {
            return valueChanged.NewValue;
        }

        // A boxed 0d keeps the result a double, whatever the input.
        return 0d;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
