/*
 * Extends the shared invoice item transaction with an IsLast flag and generated change
 * notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ELNORO.Ralvavex.Models.InvoiceScan;

/// <summary>
/// invoice Item transaction
/// </summary>
[INotifyPropertyChanged]
public partial class InvoiceItemTransaction : Data.Models.Ralvavex.InvoiceScan.InvoiceItemTransaction
{
    public bool IsLast { get; set; }
}
