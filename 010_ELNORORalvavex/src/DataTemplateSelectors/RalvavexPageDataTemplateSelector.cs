/*
 * Selects a template for each Ralvavex page item by its RalvavexPageItemType, with one field-held
 * template for each of the five types: reward, status, campaigns, cashback and bonus point table.
 */
using ELNORO.Ralvavex.Models.Ralvavex;
using ELNORO.Ralvavex.Views.Templates;

namespace ELNORO.Ralvavex.DataTemplateSelectors;

class RalvavexPageDataTemplateSelector : DataTemplateSelector
{
    protected override DataTemplate? OnSelectTemplate(object item, BindableObject container)
    {
        // Items that are not RalvavexPageItem get no template.
        if (item is not RalvavexPageItem pageItem)
            return null;

        // An item type with no case throws, so each new RalvavexPageItemType needs its own case
        // here.
        return pageItem.Type switch
        {
            RalvavexPageItemType.Reward => _ralvavexRewardTemplate,
            RalvavexPageItemType.Status => _ralvavexStatusTemplate,
            RalvavexPageItemType.Campaigns => _ralvavexPromotionsTemplate,
            RalvavexPageItemType.Cashback => _ralvavexCashbackTemplate,
            RalvavexPageItemType.BonusPointTable => _ralvavexBonusPointsTableTemplate,
            _ => throw new ArgumentOutOfRangeException(),
        };
    }

    /// <summary>
    /// The templates are built once with the selector and shared by all items of the same type.
    /// Note the name pairings: Campaigns maps to the promotions template, and Reward maps to the
    /// reward-of-month template, so a renamed type or view must be matched here by hand.
    /// </summary>
    readonly DataTemplate _ralvavexStatusTemplate = new(typeof(RalvavexStatusTemplate));
    readonly DataTemplate _ralvavexPromotionsTemplate = new(typeof(RalvavexPromotionsTemplate));
    readonly DataTemplate _ralvavexBonusPointsTableTemplate = new(typeof(BonusPointsTableTemplate));
    readonly DataTemplate _ralvavexRewardTemplate = new(typeof(RalvavexRewardOfMonthTemplate));
    readonly DataTemplate _ralvavexCashbackTemplate = new(typeof(RalvavexCashbackTemplate));
}
