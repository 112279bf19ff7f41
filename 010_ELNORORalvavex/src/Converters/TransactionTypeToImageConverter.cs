/*
 * Gives each of the four signed TransactionType values its own image file name. Any other enum
 * value comes back as the enum itself, and input that is not the enum is returned unchanged.
 */
using System.Globalization;

namespace ELNORO.Ralvavex.Converters;

public class TransactionTypeToImageConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not Models.Ralvavex.TransactionType transactionType)
            return value;
        
        // Unlike the color converter, the two provisional kinds get separate images here instead
        // of one shared look.
        return transactionType switch
        {
            Models.Ralvavex.TransactionType.Positiv => "gebucht.png",
            Models.Ralvavex.TransactionType.Negativ => "abgezogen.png",
            Models.Ralvavex.TransactionType.ProvisionalPositiv => "vorlaeufig_gebucht.png",
            Models.Ralvavex.TransactionType.ProvisionalNegativ => "vorlaeufig_verbucht_storno.png",
            _ => transactionType
        };
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
