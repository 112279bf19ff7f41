// Stand-in for CommunityToolkit.Maui's BaseConverterOneWay<TFrom, TTo, TParam>: a typed,
// one-way IValueConverter. A value or parameter of the wrong type gives DefaultConvertReturnValue.
using System.Globalization;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Converters;

public abstract class BaseConverterOneWay<TFrom, TTo, TParam> : IValueConverter
{
    /// <summary>The value returned when the input or the parameter is not of the expected type.</summary>
    public abstract TTo DefaultConvertReturnValue { get; set; }

    public abstract TTo ConvertFrom(TFrom value, TParam parameter, CultureInfo? culture);

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (!TryCast(value, out TFrom from) || !TryCast(parameter, out TParam param))
        {
            return DefaultConvertReturnValue;
        }

        return ConvertFrom(from, param, culture);
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException($"{GetType().Name} converts one way only.");
    }

    // null is accepted for any type whose default is null (reference and nullable value types).
    private static bool TryCast<T>(object? input, out T result)
    {
        if (input is T typed)
        {
            result = typed;
            return true;
        }

        result = default!;
        return input is null && default(T) is null;
    }
}
