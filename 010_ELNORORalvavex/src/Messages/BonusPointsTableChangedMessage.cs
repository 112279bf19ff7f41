/*
 * Messenger notification whose Value is the RalvavexBonusPointTable itself rather than a change
 * flag.
 */
using ELNORO.Data.Models.Ralvavex;
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class BonusPointsTableChangedMessage : ValueChangedMessage<RalvavexBonusPointTable>
{
    public BonusPointsTableChangedMessage(RalvavexBonusPointTable value) : base(value)
    {
    }
}
