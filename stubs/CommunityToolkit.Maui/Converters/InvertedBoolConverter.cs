// Stand-in for CommunityToolkit.Maui's InvertedBoolConverter: true becomes false and back.
using System.Globalization;

namespace CommunityToolkit.Maui.Converters;

public class InvertedBoolConverter : BaseConverterOneWay<bool, bool, object?>
{
    public override bool DefaultConvertReturnValue { get; set; } = false;

    public override bool ConvertFrom(bool value, object? parameter, CultureInfo? culture) => !value;
}
