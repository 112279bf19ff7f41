/*
 * Messenger notification carrying a string Value for a retry request.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class RetryMessage : ValueChangedMessage<string>
{
    public RetryMessage(string value) : base(value)
    {
    }
}
