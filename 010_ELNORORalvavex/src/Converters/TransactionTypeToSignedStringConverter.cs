/*
 * Multi-binding converter that turns a point count and a TransactionType into a signed display
 * string, taking the sign from the type rather than the number. It expects exactly two bound
 * values, the int first and the enum second; any other shape or a null element gives null.
 * int.MaxValue shows as "i.A.", as in IntToSignedStringConverter.
 */
using System.Globalization;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace ELNORO.Ralvavex.Converters;

class TransactionTypeToSignedStringConverter : IMultiValueConverter
{
    public object? Convert(object?[]? values, Type targetType, object? parameter, CultureInfo culture)
    {
        if (values is { Length: 2 } && values[0] != null && values[1] != null)
        {
            // These direct casts throw InvalidCastException if the bindings are swapped or hold
            // other types.
            int points = (int)values[0]!;
            Models.Ralvavex.TransactionType type = (Models.Ralvavex.TransactionType)values[1]!;

            if (points == int.MaxValue)
            {
                return "i.A.";
            }
            
            // ProvisionalPositiv gets a plus sign, the same as Positiv.
            if (Models.Ralvavex.TransactionType.ProvisionalPositiv == type ||
                Models.Ralvavex.TransactionType.Positiv == type)
            {
                // Math.Abs drops the count's own sign: points -250 with type Positiv shows "+
                // 250".
                return $"+ {Math.Abs(points):N0}";
            }

            // Empty matches neither branch, so it returns null.
            if (Models.Ralvavex.TransactionType.ProvisionalNegativ == type ||
                Models.Ralvavex.TransactionType.Negativ == type)
            {
                return $"- {Math.Abs(points):N0}";
            }
        }

        return null;
    }

    public object[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
