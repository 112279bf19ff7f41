/*
 * Builds in code the row template for a list of invoice item transactions. Each row is a themed
 * vertical stack holding a three-column grid: name, quantity and a "+ points" label on the first
 * row, an optional comment across the second, and a separator on the third. Colours, styles and
 * converters are looked up by key through FindTemplateResource, which checks the page's resources
 * before the application's. Bindings use InvoiceItemTransaction property names, so each row's
 * binding context should have that shape.
 */
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Models.Ralvavex;
using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;
using Newtonsoft.Json;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Maui;
using System;
using Application = Microsoft.Maui.Controls.Application;
using System.Net.Http;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;


namespace ELNORO.Ralvavex.Views.InvoiceScan;

public partial class TransactionView : ContentPageBase
{
    private DataTemplate CreateTransactionItemTemplate()
    {
        // The factory lambda builds a fresh set of controls and resource lookups each time the
        // template is instantiated, so rows never share views.
        return new DataTemplate(() =>
        {
            var container = new VerticalStackLayout
            {
                VerticalOptions = LayoutOptions.Start
            };
            container.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                FindTemplateResource("InvoiceScanBackgroundColor04") as Color,
                FindTemplateResource("InvoiceScanBackgroundColor04Dark") as Color);

            // The columns give the name whatever width is left, then 50 for the quantity and 100
            // for the points; the third row is fixed at 1 to match the separator's height.
            var grid = new Grid
            {
                Padding = new Thickness(15, 10, 0, 15),
                BackgroundColor = Colors.Transparent,
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(50)),
                    new ColumnDefinition(new GridLength(100))
                },
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(new GridLength(1))
                }
            };

            var nameLabel = new Label
            {
                Padding = new Thickness(5, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start
            };
            nameLabel.SetBinding(Label.TextProperty, nameof(InvoiceItemTransaction.Name));
            ApplyTransactionTextColor(nameLabel);
            grid.Add(nameLabel, 0, 0);

            var quantityLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center
            };
            quantityLabel.SetBinding(Label.TextProperty, nameof(InvoiceItemTransaction.Quantity));
            ApplyTransactionTextColor(quantityLabel);
            quantityLabel.VerticalTextAlignment = TextAlignment.Center;
            grid.Add(quantityLabel, 1, 0);

            var pointsLabel = new Label
            {
                Padding = new Thickness(0, 0, 15, 0),
                HorizontalTextAlignment = TextAlignment.End
            };
            ApplyTransactionTextColor(pointsLabel);
            pointsLabel.VerticalTextAlignment = TextAlignment.Center;
            var pointsText = new FormattedString();
            pointsText.Spans.Add(new Span
            {
                Style = FindTemplateResource("SizeL") as Style,
                Text = "+ "
            });
            var pointsSpan = new Span
            {
                Style = FindTemplateResource("SizeM") as Style
            };
            // "{0:N0}" adds group separators and drops decimals, so 12345 shows as "12,345" in an
            // en-US culture, and the label reads "+ 12,345".
            pointsSpan.SetBinding(Span.TextProperty, new Binding(nameof(InvoiceItemTransaction.Points), stringFormat: "{0:N0}"));
            pointsText.Spans.Add(pointsSpan);
            pointsLabel.FormattedText = pointsText;
            grid.Add(pointsLabel, 2, 0);

            var commentLabel = new Label
            {
                Padding = new Thickness(5, 0, 0, 5)
            };
            // Visibility is bound to the same Comment property as the text, so the
            // VisibilityConverter decides from the comment value whether the second row shows.
            commentLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(InvoiceItemTransaction.Comment),
                converter: FindTemplateResource("VisibilityConverter") as IValueConverter));
            commentLabel.SetBinding(Label.TextProperty, nameof(InvoiceItemTransaction.Comment));
            ApplyTransactionTextColor(commentLabel);
            grid.Add(commentLabel, 0, 1);
            // Spanning all three columns lets the comment use the full row width instead of the
            // name column only.
            Grid.SetColumnSpan(commentLabel, 3);

            var separator = new BoxView
            {
                HeightRequest = 1
            };
            // The inverted converter shows the separator on every item whose IsLast is false, so
            // the last row has no line beneath it.
            separator.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(InvoiceItemTransaction.IsLast),
                converter: FindTemplateResource("InvertedBoolConverter") as IValueConverter));
            separator.Opacity = 0.5;
            separator.Color = FindTemplateResource("LineColor") as Color;
            grid.Add(separator, 0, 2);
            Grid.SetColumnSpan(separator, 3);

            container.Add(grid);
            return container;
        });
    }

    /// <summary>
    /// Both theme colours are set so the text switches with the app's light or dark theme.
    /// </summary>
    private void ApplyTransactionTextColor(Label label)
    {
        label.SetAppThemeColor(Label.TextColorProperty,
            FindTemplateResource("InvoiceScanTextColor01") as Color,
            FindTemplateResource("InvoiceScanTextColor01Dark") as Color);
    }

    private object FindTemplateResource(string key)
    {
        // A key in the page's resources wins over the same key at application level.
        if (Resources.TryGetValue(key, out var value))
            return value;
        // The ?. and "== true" turn a missing Application.Current into a miss instead of an
        // exception; a key found nowhere returns null, and the callers' "as" casts pass that null
        // on.
        if (Application.Current?.Resources.TryGetValue(key, out value) == true)
            return value;
        return null;
    }
}
