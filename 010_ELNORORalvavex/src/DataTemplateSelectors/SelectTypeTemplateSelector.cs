/*
 * Picks the add or the info template for Select items by their Type. Any other Type value falls
 * back to the add template, and items that are not Select get null.
 */
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Views.Templates;

namespace ELNORO.Ralvavex.DataTemplateSelectors;

public class SelectTypeTemplateSelector : DataTemplateSelector
{
    protected override DataTemplate? OnSelectTemplate(object item, BindableObject container)
    {
        if (item is Select selectType)
        {
            return selectType.Type switch
            {
                Select.SelectType.Add => _selectAddTemplate,
                Select.SelectType.Info => _selectInfoTemplate,
                _ => _selectAddTemplate
            };
        }
        return null;
    }

    /// <summary>
    /// Both templates are created once per selector and returned for every matching item.
    /// </summary>
    private readonly DataTemplate _selectAddTemplate = new(typeof(SelectAddTemplate));
    private readonly DataTemplate _selectInfoTemplate = new(typeof(SelectInfoTemplate));
}
