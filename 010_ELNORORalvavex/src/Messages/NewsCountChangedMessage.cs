/*
 * Messenger notification carrying the news count as its int Value.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class NewsCountChangedMessage : ValueChangedMessage<int>
{
    public NewsCountChangedMessage(int value) : base(value)
    {
    }
}
