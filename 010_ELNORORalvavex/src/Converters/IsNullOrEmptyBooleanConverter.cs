/*
 * Turns any bound value into a visibility flag from its text form.
 */
using System.Globalization;

namespace ELNORO.Ralvavex.Converters;

public class IsNullOrEmptyBooleanConverter : IValueConverter
{
    /// <summary>
    /// Only null and empty are checked, so whitespace counts as text; a non-string uses its
    /// ToString, so the int 0 gives "0" and is shown.
    /// </summary>
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Drives IsVisible: true when there is text to show.
        return !string.IsNullOrEmpty(value?.ToString());
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
