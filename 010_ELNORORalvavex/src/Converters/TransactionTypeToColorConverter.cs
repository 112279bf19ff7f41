/*
 * Maps a TransactionType to a points color from the application resources. Positiv maps to
 * "GreenPoints", Negativ to "RedPoints", and both provisional kinds to "YellowPoints". Non-enum
 * input, a missing application, an unlisted enum value or a missing key returns the input
 * unchanged, so the target gets the enum instead of a Color.
 */
using System.Globalization;

namespace ELNORO.Ralvavex.Converters;

public class TransactionTypeToColorConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not Models.Ralvavex.TransactionType transactionType || Application.Current == null)
            return value;

        switch (transactionType)
        {
            case Models.Ralvavex.TransactionType.Positiv:
                // Each cast assumes the resource is a Color; any other type throws
                // InvalidCastException.
                if (Application.Current.Resources.TryGetValue("GreenPoints", out var colorPositive))
                    return (Color)colorPositive;
                return transactionType;
            case Models.Ralvavex.TransactionType.Negativ:
                if (Application.Current.Resources.TryGetValue("RedPoints", out var colorNegative))
                    return (Color)colorNegative;
                return transactionType;
            case Models.Ralvavex.TransactionType.ProvisionalPositiv:
            case Models.Ralvavex.TransactionType.ProvisionalNegativ:
                if (Application.Current.Resources.TryGetValue("YellowPoints", out var colorProvisional))
                    return (Color)colorProvisional;
                return transactionType;
            default:
                return transactionType;
        }
    }
    
    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
