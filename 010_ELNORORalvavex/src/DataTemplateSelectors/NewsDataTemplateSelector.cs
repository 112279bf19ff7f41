/*
 * Chooses a news cell template: items flagged IsEmpty get the empty placeholder, and the rest get
 * a layout with or without an image, depending on whether ImageUrl has text. Items that are not
 * NewsItem get no template.
 */
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Views.Templates;

namespace ELNORO.Ralvavex.DataTemplateSelectors;

public class NewsDataTemplateSelector : DataTemplateSelector
{
    protected override DataTemplate? OnSelectTemplate(object item, BindableObject container)
    {
        if (item is not NewsItem news)
            return null;

        if (news.IsEmpty)
            return _emptyDataTemplate;

        return !string.IsNullOrEmpty(news.ImageUrl) ? _newsWithImageDataTemplate : _newsWithoutImageDataTemplate;
    }

    /// <summary>
    /// The three templates are created once for each selector instance and reused on every
    /// selection.
    /// </summary>
    readonly DataTemplate _newsWithImageDataTemplate = new(typeof(NewsWithImageTemplate));
    readonly DataTemplate _newsWithoutImageDataTemplate = new(typeof(NewsWithoutImageTemplate));
    readonly DataTemplate _emptyDataTemplate = new(typeof(EmptyNewsTemplate));
}
