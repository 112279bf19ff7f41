using System.Globalization;

namespace ELNORO.Ralvavex.Converters;

public class IsNewPaddingConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // A read item has no unread dot (6 wide, 5 margin), so it is indented by that width to stay
        // in line with the unread ones.
        return value is true ? new Thickness(0) : new Thickness(11, 0, 0, 0);
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
