/*
 * Messenger notification carrying a bool Value for news list changes.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class NewsListChangedMessage : ValueChangedMessage<bool>
{
    public NewsListChangedMessage(bool value) : base(value)
    {
    }
}
