/*
 * Extends the shared reward data model with observable image and last-item state, plus an image
 * key and German points text built from Points, CoPaymentPoints and CoPayment.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Globalization;

namespace ELNORO.Ralvavex.Models.Ralvavex;
/// <summary>
/// Prämie
/// </summary>
[INotifyPropertyChanged]
public partial class Reward : ELNORO.Data.Models.Ralvavex.Reward
{
    [ObservableProperty]
    private byte[] _image;

    [ObservableProperty]
    private bool _isLast;

    public string ImageId => Classes.Extensions.Base64Encode("RewardImage" + Id);

    /// <summary>
    /// A CoPayment of zero or less shows only Points; a positive CoPayment adds a second line
    /// offering CoPaymentPoints plus the co-payment as German currency.
    /// </summary>
    public string DisplayPoints => !(CoPayment > 0) ? $"{Points:N0} Punkte" : $"{Points:N0} Punkte oder\n{CoPaymentPoints:N0} Punkte + {CoPayment.ToString("C", new CultureInfo("de-DE"))}";
}
