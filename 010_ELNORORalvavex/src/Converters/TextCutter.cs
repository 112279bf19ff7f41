/*
 * Shortens text to a limit and appends "...", preferring to cut at the last space at or before the
 * limit. The parameter is "N" or "N|1": N is the limit (default 90), and "1" forces a cut at
 * exactly N characters. Non-string values pass through.
 */
using System.Globalization;

namespace ELNORO.Ralvavex.Converters;

public class TextCutter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not string strValue)
            return value;

        int maxLength = 90;
        bool hardLimit = false;

        if (parameter != null)
        {
            string? param = parameter.ToString();

            if (param != null && param.Contains("|"))
            {
                var parts = param.Split('|');
                // int.Parse throws FormatException if the limit is not a number.
                maxLength = int.Parse(parts[0]);
                hardLimit = parts[1].Equals("1");
            }
            else if (param != null)
            {
                maxLength = int.Parse(param);
            }
        }

        if (strValue.Length < maxLength)
            return strValue;

        if (hardLimit || !strValue.Contains(" "))
            return strValue.Substring(0, maxLength) + "...";

        // The search runs backwards from index maxLength: for "hello world foo" with limit 8, the
        // space at 5 is found and "hello..." is returned.
        var cutIndex = strValue.LastIndexOf(" ", maxLength, StringComparison.Ordinal);
        // If the only spaces lie after the limit, the cut falls back to exactly maxLength
        // characters.
        if (cutIndex < 0)
            return strValue.Substring(0, maxLength) + "...";

        return strValue.Substring(0, cutIndex) + "...";
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
