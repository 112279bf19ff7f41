/*
 * Messenger notification carrying a bool Value for status changes.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class StatusChangedMessage : ValueChangedMessage<bool>
{
    public StatusChangedMessage(bool value) : base(value)
    {
    }
}
