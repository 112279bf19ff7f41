/*
 * Messenger notification carrying a single string Value for the login event.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class LoginMessage : ValueChangedMessage<string>
{
    public LoginMessage(string value) : base(value)
    {
    }
}
