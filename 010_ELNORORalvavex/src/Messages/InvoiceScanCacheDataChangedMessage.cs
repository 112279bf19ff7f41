/*
 * Messenger notification whose Value is a list of InvoiceScanCacheData entries for invoice-scan
 * cache changes.
 */
using ELNORO.Ralvavex.Models.Cache;
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class InvoiceScanCacheDataChangedMessage : ValueChangedMessage<List<InvoiceScanCacheData>>
{
    public InvoiceScanCacheDataChangedMessage(List<InvoiceScanCacheData> value) : base(value)
    {
    }
}
