/*
 * Maps an invoice-scan status, passed as a digit string, to a Color looked up by key in the
 * application's resources. "0" and "9" share the waiting color, and "1" to "5" each have their own
 * key. The input string is returned unchanged when the value is not a string, no application
 * exists, the code is unlisted or the key is missing, so the binding target then gets a string
 * instead of a color.
 */
using System.Globalization;

namespace ELNORO.Ralvavex.Converters;

public class InvoiceScanTransactionTypeToColorConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Only strings are matched, so an int status such as 1 passes through untouched.
        if (value is not string stringValue || Application.Current == null)
            return value;

        switch (stringValue)
        {
            case "0":
            case "9":
                // The cast assumes the resource under the key is a Color; any other resource type
                // throws InvalidCastException.
                if (Application.Current.Resources.TryGetValue("InvoiceTransactionWaitingColor", out var colorWaiting))
                    return (Color)colorWaiting;
                return value;
            case "1":
                if (Application.Current.Resources.TryGetValue("InvoiceTransactionOkayColor", out var colorOkay))
                    return (Color)colorOkay;
                return value;
            case "2":
                if (Application.Current.Resources.TryGetValue("InvoiceTransactionCorrectedColor", out var colorCorrected))
                    return (Color)colorCorrected;
                return value;
            case "3":
                if (Application.Current.Resources.TryGetValue("InvoiceTransactionDismissedColor", out var colorAbgelehnt))
                    return (Color)colorAbgelehnt;
                return value;
            case "4":
                if (Application.Current.Resources.TryGetValue("InvoiceTransactionManualColor", out var colorManual))
                    return (Color)colorManual;
                return value;
            case "5":
                if (Application.Current.Resources.TryGetValue("InvoiceTransactionSplitColor", out var colorSplit))
                    return (Color)colorSplit;
                return value;
            // Any other digit or text, including an empty string, falls through here unchanged.
            default:
                return value;
        }
    }
    
    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
