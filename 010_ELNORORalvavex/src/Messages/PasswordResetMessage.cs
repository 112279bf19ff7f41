/*
 * Messenger notification carrying a string Value for a password reset.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class PasswordResetMessage : ValueChangedMessage<string>
{
    public PasswordResetMessage(string value) : base(value)
    {
    }
}
