/*
 * Names five kinds of program page items, from status to cashback.
 */
namespace ELNORO.Ralvavex.Models.Ralvavex
{
    public enum RalvavexPageItemType
    {
        Status,
        Campaigns,
        BonusPointTable,
        Reward,
        Cashback,
    }
}
