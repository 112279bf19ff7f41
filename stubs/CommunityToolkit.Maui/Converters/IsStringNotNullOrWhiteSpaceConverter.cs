// Stand-in for CommunityToolkit.Maui's IsStringNotNullOrWhiteSpaceConverter: true when the string
// has any non-white-space character.
using System.Globalization;

namespace CommunityToolkit.Maui.Converters;

public class IsStringNotNullOrWhiteSpaceConverter : BaseConverterOneWay<string?, bool, object?>
{
    public override bool DefaultConvertReturnValue { get; set; } = false;

    public override bool ConvertFrom(string? value, object? parameter, CultureInfo? culture) =>
        !string.IsNullOrWhiteSpace(value);
}
