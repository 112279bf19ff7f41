/*
 * Formats an integer as a signed string with group separators for display. int.MaxValue becomes
 * the marker "i.A.", a "+" or "-" parameter forces that sign, and zero passes through unchanged.
 * ConvertBack is not supported.
 */
using System.Globalization;
using Microsoft.Maui;

namespace ELNORO.Ralvavex.Converters;

class IntToSignedStringConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value != null)
        {
            // Every cast assumes a boxed int, and any other type throws InvalidCastException.
            if ((int)value == int.MaxValue)
            {
                return "i.A.";
            }
            
            // A forced sign ignores the value's own sign: -1500 with parameter "+" gives "+ 1,500"
            // under an English culture.
            if (parameter?.ToString() == "+" || parameter?.ToString() == "-")
            {
                return $"{parameter} {Math.Abs((int)value):N0}";
            }
            
            if ((int)value < 0)
            {
                return $"- {Math.Abs((int)value):N0}";
            }

            if ((int)value > 0)
            {
                return $"+ {Math.Abs((int)value):N0}";
            }
        }

        // Zero ends up here and comes back as the int itself, not as a string.
        return value;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
