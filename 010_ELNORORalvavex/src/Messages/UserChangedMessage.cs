/*
 * Messenger notification carrying a string Value for user changes.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class UserChangedMessage : ValueChangedMessage<string>
{
    public UserChangedMessage(string value) : base(value)
    {
    }
}
