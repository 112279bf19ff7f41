/*
 * Messenger notification whose Value is an ActivityCreateResult, the same payload type that
 * ActivityCreateMessage carries.
 */
using ELNORO.Ralvavex.Models;
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class PromotionCodeSentMessage : ValueChangedMessage<ActivityCreateResult>
{
    public PromotionCodeSentMessage(ActivityCreateResult value) : base(value)
    {
    }
}
