// Phone stand-in (host): the phone's display. Reads what the page on screen shows — labels, fields,
// buttons, switches, pickers, list rows (each list's ItemTemplate realised per item, as a platform
// does), web pages — into text lines, and keeps what a touch can reach (tap targets, fields, rows).
using System.Collections;
using System.Net;
using System.Text.RegularExpressions;
using CommunityToolkit.Maui.ApplicationModel;

namespace Host;

public sealed class Screen
{
    /// <summary>Something a tap can reach: a button, a text (tapping it taps what holds it), a row, a tab, a menu item.</summary>
    public sealed record Target(string Text, object Element, Row? Row = null, bool Plain = false);

    /// <summary>One list row: its list, item, group and position, and the realised content.</summary>
    public sealed record Row(View List, object Item, int Group, int Index, Element? Content);

    public List<string> Lines { get; } = [];
    public List<Target> Targets { get; } = [];
    public List<View> Fields { get; } = [];
    public List<Row> Rows { get; } = [];
    public List<WebView> WebViews { get; } = [];

    public static Screen Read(Phone phone)
    {
        var screen = new Screen();
        var page = phone.Top;
        var shell = phone.Window.Page as Shell;
        var badge = Badge.Default.Count;
        screen.Lines.Add($"== {shell?.CurrentState?.Location} | {page?.Title}{(badge > 0 ? $" | badge {badge}" : "")} ==");
        if (page == null) return screen;
        foreach (var item in page.ToolbarItems)
        {
            screen.Lines.Add($"[menu] {item.Text}");
            screen.Targets.Add(new Target(item.Text, item));
        }

        screen.Walk(page, false, screen.Lines, null);
        if (shell?.CurrentItem is { } tabs && !phone.IsModal && tabs.Items.Count > 1)
        {
            screen.Lines.Add("[tabs] " + string.Join(" | ", tabs.Items.Select(s => s == tabs.CurrentItem ? $"*{s.Title}*" : s.Title)));
            screen.Targets.AddRange(tabs.Items.Select(s => new Target(s.Title, s)));
        }

        return screen;
    }

    private void Walk(Element element, bool tappable, List<string> sink, Row? row)
    {
        if (element is VisualElement { IsVisible: false }) return;
        tappable |= element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
        switch (element)
        {
            case Label label:
                var text = LabelText(label);
                if (string.IsNullOrWhiteSpace(text)) return;
                Add(sink, row, tappable ? "[link]" : "[label]", text, label);
                return;
            case Button button:
                Add(sink, row, button.IsEnabled ? "[button]" : "[button, disabled]", button.Text, button);
                return;
            case ImageButton imageButton:
                Add(sink, row, "[button]", $"({SourceName(imageButton.Source)})", imageButton);
                return;
            case InputView or Switch or CheckBox or Picker or DatePicker or Slider:
                Fields.Add((View)element);
                var (kind, value) = Field(element);
                sink.Add($"[{kind} {Fields.Count}] {value}");
                return;
            case WebView web:
                WebViews.Add(web);
                sink.Add($"[web {WebViews.Count}] {WebText(web.Source)}");
                return;
            case ListView list:
                List(list, list.ItemsSource, list.ItemTemplate, list.IsGroupingEnabled, list.GroupHeaderTemplate, list.Header, sink);
                return;
            case ItemsView items:
                var grouped = items is GroupableItemsView { IsGrouped: true };
                List(items, items.ItemsSource, items.ItemTemplate, grouped, (items as GroupableItemsView)?.GroupHeaderTemplate,
                    (items as StructuredItemsView)?.Header, sink);
                if (items.ItemsSource?.Cast<object>().Any() != true) Show(items.EmptyView, sink, "[empty]");
                return;
            case TableView table:
                foreach (var section in table.Root)
                {
                    sink.Add($"[section] {section.Title}");
                    foreach (var cell in section.OfType<ViewCell>()) Walk(cell.View, false, sink, row);
                }
                return;
            case ActivityIndicator { IsRunning: true }:
                sink.Add("[busy]");
                return;
            case Telerik.Maui.Controls.RadBusyIndicator { IsBusy: true }:
                sink.Add("[busy]");
                break;
            case Image { Source: not null } image:
                // A picture shows as its file name (or "image" for loaded bytes); a tap reaches what holds it.
                sink.Add(row == null ? $"[image] ({SourceName(image.Source)})" : $"({SourceName(image.Source)})");
                return;
            case CommunityToolkit.Maui.Views.MediaElement media:
                sink.Add($"[video] {media.Source}");
                return;
        }

        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
            Walk(child, tappable, sink, row);
    }

    private void Add(List<string> sink, Row? row, string kind, string? text, object element)
    {
        if (string.IsNullOrWhiteSpace(text)) return;
        text = Regex.Replace(text.Trim(), @"\s+", " ");
        sink.Add(row == null ? $"{kind} {text}" : text);
        Targets.Add(new Target(text, element, row, kind == "[label]" && row == null));
    }

    /// <summary>Prints a list: header, then per group its header and per item one row line of its visible texts.</summary>
    private void List(View list, IEnumerable? source, DataTemplate? template, bool grouped, DataTemplate? groupTemplate, object? header, List<string> sink)
    {
        Show(header, sink, "[header]");
        var groups = grouped ? source?.Cast<object>().Select(g => (g, (g as IEnumerable)?.Cast<object>())) : [(null!, source?.Cast<object>())];
        var groupIndex = 0;
        foreach (var (group, items) in groups ?? [])
        {
            if (grouped)
            {
                // A group header shows its texts but is not a row: a tap does not select it.
                var (parts, targets) = (new List<string>(), Targets.Count);
                if (groupTemplate != null) Walk(Realise(groupTemplate, group, list), false, parts, new Row(list, group, groupIndex, -1, null));
                Targets.RemoveRange(targets, Targets.Count - targets);
                sink.Add($"[group] {(parts.Count > 0 ? string.Join(" | ", parts) : group)}");
            }

            var index = 0;
            // Every item in the source is realised and read here, including rows a real list would
            // only create once they are scrolled into view, so a long list prints all of its rows
            // at once.
            foreach (var item in items ?? [])
            {
                var content = template == null ? null : Realise(template, item, list);
                var row = new Row(list, item, groupIndex, index++, content);
                Rows.Add(row);
                var parts = new List<string>();
                if (content != null) Walk(content, false, parts, row);
                else parts.Add(item?.ToString() ?? "");
                var line = string.Join(" | ", parts);
                sink.Add($"[row {Rows.Count}] {line}");
                Targets.Add(new Target(line, row, row));
            }

            groupIndex++;
        }
    }

    /// <summary>Creates the template's content for the item, bound to it and parented to its list.</summary>
    private static Element Realise(DataTemplate template, object item, View list)
    {
        if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, list);
        var content = (Element)template.CreateContent();
        content.BindingContext = item;
        content.Parent = list;
        // A TextCell is read as one Label with its Text and Detail joined by a space, whereas the
        // platform shows Detail as a separate line beneath Text.
        return content switch
        {
            ViewCell cell => cell.View ?? (Element)cell,
            TextCell cell => new Label { Text = $"{cell.Text} {cell.Detail}", BindingContext = item, Parent = list },
            _ => content,
        };
    }

    private void Show(object? view, List<string> sink, string kind)
    {
        if (view is string text) sink.Add($"{kind} {text}");
        else if (view is View v) Walk(v, false, sink, null);
    }

    public static string? LabelText(Label label)
    {
        var text = label.FormattedText is { Spans.Count: > 0 } formatted ? string.Concat(formatted.Spans.Select(s => s.Text)) : label.Text;
        return label.TextType == TextType.Html ? Html(text, 1000) : text;
    }

    private static (string Kind, string Text) Field(Element e) => e switch
    {
        Entry { IsPassword: true } p => ("entry", $"{p.Placeholder}: {new string('•', p.Text?.Length ?? 0)}"),
        InputView i => ("entry", $"{i.Placeholder}: {i.Text}"),
        Switch s => ("switch", s.IsToggled ? "on" : "off"),
        CheckBox c => ("check", c.IsChecked ? "on" : "off"),
        Picker p => ("picker", $"{p.Title}: {(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "-")} (of {string.Join(" / ", p.Items)})"),
        DatePicker d => ("date", $"{d.Date:dd.MM.yyyy}"),
        Slider s => ("slider", $"{s.Value:N0} ({s.Minimum:N0} to {s.Maximum:N0})"),
        _ => ("field", ""),
    };

    private static string WebText(WebViewSource? source) => source switch
    {
        HtmlWebViewSource html => Html(html.Html, 400),
        UrlWebViewSource url => url.Url,
        _ => "",
    };

    /// <summary>The visible text of HTML: no head/script/style, tags stripped, entities decoded, shortened.</summary>
    public static string Html(string? html, int max)
    {
        var text = Regex.Replace(html ?? "", @"<(head|script|style)[\s\S]*?</\1>", " ", RegexOptions.IgnoreCase);
        text = Regex.Replace(text, @"<(br|/p|/h\d|/li|/div|/tr)[^>]*>", " · ", RegexOptions.IgnoreCase);
        text = Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", " ")), @"\s+", " ");
        text = Regex.Replace(text, @"( · )+", " · ").Trim(' ', '·');
        return text.Length > max ? text[..max] + " …" : text;
    }

    private static string SourceName(ImageSource? source) => source switch
    {
        FileImageSource file => file.File,
        UriImageSource uri => uri.Uri?.ToString() ?? "",
        _ => "image",
    };
}
