/*
 * Turns any bound value into a bool. Null and empty strings give false, and everything else gives
 * true, unless the parameter changes it.
 */
using System.Globalization;
using CommunityToolkit.Maui.Converters;

namespace ELNORO.Ralvavex.Converters;

public class VisibilityConverter : BaseConverterOneWay<object?, bool, string?>
{
    public override bool DefaultConvertReturnValue { get; set; } = false;
    
    public override bool ConvertFrom(object? value, string? parameter, CultureInfo? culture)
    {
        bool visibility = value != null;

        if (value is string stringValue)
        {
            if(string.IsNullOrEmpty(stringValue))
                visibility = false;
        } 
        else if(value is int intValue)
        {
            // With "greater-zero", in any casing, ints of zero or below are hidden; other value
            // types ignore this parameter.
            if (parameter != null && parameter.ToLower().Equals("greater-zero") && intValue <= 0)
            {
                visibility = false;
            }
        }
        
        // "invert" flips the final result, so null becomes true. The parameter holds only one
        // word, so it cannot be combined with "greater-zero".
        if (parameter != null && parameter.ToLower().Equals("invert"))
        {
            return !visibility;
        }

        return visibility;
    }
}
