/*
 * Messenger notification whose Value is a SubmitInvoiceResult, imported through a static using of
 * the scan Enums class.
 */
using static ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Enums;
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class InvoiceScanSubmittedMessage : ValueChangedMessage<SubmitInvoiceResult>
{
    public InvoiceScanSubmittedMessage(SubmitInvoiceResult value) : base(value)
    {
    }
}
