/*
 * Maps a transaction status code, given as a string, to the file name of a bundled status image
 * for binding.
 */
using System.Globalization;

namespace ELNORO.Ralvavex.Converters;

public class InvoiceScanTransactionTypeToImageConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // The same status codes as InvoiceScanTransactionTypeToColorConverter, one image each.
        if (value is not string stringValue)
            return value;

        // Codes are matched exactly, so a value such as " 1" or "01" falls to the default and
        // gives null, meaning no image; a value that is not a string is passed through unchanged.
        return stringValue switch
        {
            "0" or "9" => "status_waiting.png",
            "1" => "status_okay.png",
            "2" => "status_corrected.png",
            "3" => "status_dismissed.png",
            "4" => "status_manual.png",
            "5" => "status_split.png",
            _ => null
        };
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
