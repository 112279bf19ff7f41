using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using ELNORO.Data.Models.Ralvavex.InvoiceScan;

namespace ELNORO.Ralvavex.Models.InvoiceScan;

[INotifyPropertyChanged]
public partial class InvoiceTransaction : Data.Models.Ralvavex.InvoiceScan.InvoiceTransaction
{
    public List<InvoiceItemTransaction> InvoiceItems { get; set; }

    /// <summary>
    /// Read-only; returns empty rather than null when there is no parent invoice.
    /// </summary>
    public string ParentProcessNumber
    {
        get
        {
            if (ParentInvoiceId == null) return string.Empty;
            // Takes the first eight characters (or all of a shorter id) in upper case, so an id
            // starting "a1b2c3d4-" shows as "A1B2C3D4".
            return ParentInvoiceId.Substring(0, Math.Min(8, ParentInvoiceId.Length)).ToUpper();
        }
    }
    // 자식 트랜잭션 목록
    public List<InvoiceTransaction> ChildTransactions { get; set; }
}
