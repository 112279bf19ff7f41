/*
 * Messenger notification carrying a bool Value for statement changes.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class StatementChangedMessage : ValueChangedMessage<bool>
{
    public StatementChangedMessage(bool value) : base(value)
    {
    }
}
