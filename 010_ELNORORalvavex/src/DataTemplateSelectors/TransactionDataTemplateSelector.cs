/*
 * Gives the full transaction template to items whose TransactionType is one of the four signed
 * kinds, and the empty template to any other type value. Items that are not Transaction get null.
 */
using ELNORO.Ralvavex.Models.Ralvavex;
using ELNORO.Ralvavex.Views.Templates;

namespace ELNORO.Ralvavex.DataTemplateSelectors;

public class TransactionDataTemplateSelector : DataTemplateSelector
{
    protected override DataTemplate? OnSelectTemplate(object item, BindableObject container)
    {
        if (item is not Transaction transaction)
            return null;

        // The four kinds listed are the ones the color, image and signed-string converters handle,
        // so the full template only meets types they can render.
        return transaction.TransactionType switch
        {
            TransactionType.Negativ or TransactionType.ProvisionalNegativ or TransactionType.Positiv or TransactionType.ProvisionalPositiv => _dataTemplate,
            _ => _emptyDataTemplate
        };
    }

    private readonly DataTemplate _dataTemplate = new(typeof(TransactionTemplate));
    private readonly DataTemplate _emptyDataTemplate = new(typeof(EmptyTransactionTemplate));
}
