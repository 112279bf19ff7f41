/*
 * Messenger notification carrying a bool Value for invoice transaction changes.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class InvoiceTransactionChangedMessage : ValueChangedMessage<bool>
{
    public InvoiceTransactionChangedMessage(bool value) : base(value)
    {
    }
}
