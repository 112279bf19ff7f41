/*
 * Messenger notification carrying a bool Value for reward changes.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class RewardsChangedMessage : ValueChangedMessage<bool>
{
    public RewardsChangedMessage(bool value) : base(value)
    {
    }
}
