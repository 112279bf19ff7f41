/*
 * Messenger notification carrying a string Value for an invalid token.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class InvalidTokenMessage : ValueChangedMessage<string>
{
    public InvalidTokenMessage(string value) : base(value)
    {
    }
}
