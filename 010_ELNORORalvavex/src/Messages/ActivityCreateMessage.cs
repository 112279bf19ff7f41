/*
 * Messenger notification that carries an ActivityCreateResult, which recipients read through the
 * inherited Value.
 */
using ELNORO.Ralvavex.Models;
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class ActivityCreateMessage : ValueChangedMessage<ActivityCreateResult>
{
    public ActivityCreateMessage(ActivityCreateResult value) : base(value)
    {
    }
}
