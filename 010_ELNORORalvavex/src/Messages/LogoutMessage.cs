/*
 * Messenger notification carrying a single string Value for the logout event.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class LogoutMessage : ValueChangedMessage<string>
{
    public LogoutMessage(string value) : base(value)
    {
    }
}
