/*
 * Messenger notification carrying a bool Value, sent for campaign changes.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class CampaignsChangedMessage : ValueChangedMessage<bool>
{
    public CampaignsChangedMessage(bool value) : base(value)
    {
    }
}
