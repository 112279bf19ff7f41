/*
 * Builds in code the visual tree for one transaction row: a vertical stack holding a four-column,
 * five-row grid of labels, images and a divider line, each bound to properties of the row's
 * binding context. The constructor stores the elements whose resources take precedence, and
 * LoadDataTemplate then creates new controls on every call and returns the stack as the root.
 * Styles, converters and theme colours all come through FindResource, which checks the stored
 * elements in order and then the application. Colours that depend on the theme are set as light
 * and dark pairs, so they follow the app's theme.
 */
namespace ELNORO.Ralvavex.Views.InvoiceScan {
    using System;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    public partial class TransactionsView : Base.ContentPageBase {

        private sealed partial class TransactionRowTemplate {

            /// <summary>
            /// The elements whose resources FindResource searches before the application's.
            /// </summary>
            private readonly object[] parentValues;

            /// <summary>
            /// Argument order is lookup precedence: the first element holding a key wins. With no
            /// arguments, only the application resources are searched.
            /// </summary>
            internal TransactionRowTemplate(params object[] parentValues) {
                this.parentValues = parentValues;
            }

            /// <summary>
            /// Each call builds a separate tree, so rows share no controls. Bindings resolve
            /// against the BindingContext the returned root receives.
            /// </summary>
            internal object LoadDataTemplate() {
                var rootVSL = new VerticalStackLayout();
                // The first colour applies to the light theme and the second to the dark theme. A
                // missing key yields null here rather than an exception.
                rootVSL.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                    FindResource("InvoiceScanBackgroundColor04") as Color,
                    FindResource("InvoiceScanBackgroundColor04Dark") as Color);
                rootVSL.VerticalOptions = LayoutOptions.Start;

                // Column 0 (star) holds the text, column 1 (auto) the points, column 2 (60 wide)
                // the status image and column 3 (20 wide) the arrow. For a 360-wide row, the 15
                // left padding and the 80 of fixed columns leave 265 to share between the points
                // and the text. Four auto rows hold the text; the last row, 6 high, holds the
                // divider.
                var rootGrd = new Grid {
                    Padding = new Thickness(15, 10, 0, 1),
                    BackgroundColor = Colors.Transparent,
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(new GridLength(60)),
                        new ColumnDefinition(new GridLength(20))),
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(new GridLength(6)))
                };

                var invoiceNumber = new Label {
                    BackgroundColor = Colors.Transparent,
                    Style = FindResource("SizeL") as Style,
                    VerticalOptions = LayoutOptions.End
                };
                Grid.SetRow(invoiceNumber, 0);
                Grid.SetColumn(invoiceNumber, 0);
                // The path is relative to the row's binding context, as are all the bindings
                // below.
                invoiceNumber.SetBinding(Label.TextProperty, new Binding("ProcessNumber"));
                invoiceNumber.SetAppThemeColor(Label.TextColorProperty,
                    FindResource("InvoiceScanTextColor01") as Color,
                    FindResource("InvoiceScanTextColor01Dark") as Color);
                rootGrd.Children.Add(invoiceNumber);

                var invoiceNumberLine2 = new Label {
                    Margin = new Thickness(0, 0, 0, 5),
                    BackgroundColor = Colors.Transparent
                };
                Grid.SetRow(invoiceNumberLine2, 1);
                Grid.SetColumn(invoiceNumberLine2, 0);
                invoiceNumberLine2.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("ParentInvoiceId", converter: FindResource("VisibilityConverter") as IValueConverter));
                invoiceNumberLine2.Style = FindResource("SizeS") as Style;
                // The label's text is formed from spans: the fixed prefix, then the bound
                // ParentProcessNumber. This line only shows when the converter makes
                // ParentInvoiceId visible.
                var parentPrefix = new Span { Text = " > aus " };
                var parentProcessNumber = new Span();
                parentProcessNumber.SetBinding(Span.TextProperty, new Binding("ParentProcessNumber"));
                var parentText = new FormattedString();
                parentText.Spans.Add(parentPrefix);
                parentText.Spans.Add(parentProcessNumber);
                invoiceNumberLine2.FormattedText = parentText;
                rootGrd.Children.Add(invoiceNumberLine2);

                var invoiceDate = new Label {
                    HorizontalOptions = LayoutOptions.Start
                };
                Grid.SetRow(invoiceDate, 2);
                Grid.SetColumn(invoiceDate, 0);
                invoiceDate.SetBinding(Label.TextProperty,
                    new Binding("Timestamp", converter: FindResource("DateToStringConverter") as IValueConverter));
                invoiceDate.SetAppThemeColor(Label.TextColorProperty,
                    FindResource("InvoiceScanTextColor02") as Color,
                    FindResource("InvoiceScanTextColor02Dark") as Color);
                rootGrd.Children.Add(invoiceDate);

                var distributerName = new Label {
                    HorizontalOptions = LayoutOptions.Start
                };
                Grid.SetRow(distributerName, 3);
                Grid.SetColumn(distributerName, 0);
                // Spanning columns 0 to 2 lets a long name run under the points and status
                // columns. It still stops before the arrow column.
                Grid.SetColumnSpan(distributerName, 3);
                distributerName.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("DistributerName", converter: FindResource("VisibilityConverter") as IValueConverter));
                distributerName.SetBinding(Label.TextProperty, new Binding("DistributerName"));
                distributerName.SetAppThemeColor(Label.TextColorProperty,
                    FindResource("InvoiceScanTextColor01") as Color,
                    FindResource("InvoiceScanTextColor01Dark") as Color);
                rootGrd.Children.Add(distributerName);

                var posPoints = new Label {
                    BackgroundColor = Colors.Transparent,
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(posPoints, 0);
                // Spanning rows 0 to 2 with centred text places the points beside the number,
                // parent line and date, not beside the distributor name.
                Grid.SetRowSpan(posPoints, 3);
                Grid.SetColumn(posPoints, 1);
                // Points drives both the visibility, with "greater-zero" passed on to the
                // converter, and the bound span below. The shown "+ " prefix therefore appears
                // together with the number.
                posPoints.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Points", converter: FindResource("VisibilityConverter") as IValueConverter, converterParameter: "greater-zero"));
                posPoints.VerticalTextAlignment = TextAlignment.Center;
                var posPointsPlus = new Span {
                    FontAttributes = FontAttributes.Bold
                };
                // The style goes in through SetValue with the untyped lookup result, unlike the
                // labels above, which cast it with "as Style".
                posPointsPlus.SetValue(Span.StyleProperty, FindResource("SizeM"));
                posPointsPlus.Text = "+ ";
                var points = new Span {
                    FontAttributes = FontAttributes.Bold
                };
                points.SetValue(Span.StyleProperty, FindResource("SizeM"));
                points.SetBinding(Span.TextProperty, new Binding("Points"));
                var formattedString = new FormattedString();
                formattedString.Spans.Add(posPointsPlus);
                formattedString.Spans.Add(points);
                posPoints.FormattedText = formattedString;
                rootGrd.Children.Add(posPoints);

                var imageStatus = new Image {
                    BackgroundColor = Colors.Transparent,
                    HorizontalOptions = LayoutOptions.Center
                };
                Grid.SetRow(imageStatus, 0);
                Grid.SetRowSpan(imageStatus, 3);
                Grid.SetColumn(imageStatus, 2);
                // The converter maps Status to the image source. The image is 25 wide and centred
                // inside the 60-wide column.
                imageStatus.SetBinding(Image.SourceProperty,
                    new Binding("Status", converter: FindResource("InvoiceScanTransactionTypeToImageConverter") as IValueConverter));
                imageStatus.VerticalOptions = LayoutOptions.Center;
                imageStatus.WidthRequest = 25.0;
                rootGrd.Children.Add(imageStatus);

                // This file image is the only one not taken from a binding or a resource.
                var arrowRight = new Image {
                    Margin = new Thickness(0, 0, 10, 0),
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Colors.Transparent,
                    HorizontalOptions = LayoutOptions.End,
                    Source = ImageSource.FromFile("pfeil_rechts.png"),
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(arrowRight, 0);
                // Spanning rows 0 to 3 centres the arrow over all the text rows, leaving out only
                // the divider row.
                Grid.SetRowSpan(arrowRight, 4);
                Grid.SetColumn(arrowRight, 3);
                rootGrd.Children.Add(arrowRight);

                var bottomLine = new BoxView {
                    Margin = new Thickness(0, 5, 0, 0),
                    HeightRequest = 1.0,
                    Opacity = 0.5,
                    VerticalOptions = LayoutOptions.End
                };
                // The divider sits in the 6-high last row across all four columns. Its top margin
                // of 5 plus its height of 1 fill that row exactly, and End alignment keeps it at
                // the bottom.
                Grid.SetRow(bottomLine, 4);
                Grid.SetColumn(bottomLine, 0);
                Grid.SetColumnSpan(bottomLine, 4);
                bottomLine.SetValue(BoxView.ColorProperty, FindResource("LineColor"));
                rootGrd.Children.Add(bottomLine);

                // The grid is the stack's only child. The grid is transparent, so the stack's
                // themed background shows through it.
                rootVSL.Children.Add(rootGrd);
                return rootVSL;
            }

            /// <summary>
            /// Looks up a resource key: first in each element in parentValues, in that order, then
            /// in the application resources, so a key that appears at several levels resolves to
            /// the nearest one.
            /// Returns null when no level has the key, and the "as Color"/"as Style" casts above
            /// then pass null through instead of throwing.
            /// </summary>
            private object FindResource(string key) {
                // The elements are tried in the order they were passed to the constructor. Entries
                // that are not VisualElements are skipped.
                foreach (var value in parentValues) {
                    // IResourcesProvider is internal to MAUI, so the element's public Resources is
                    // read; on an element without resources that gives an empty dictionary.
                    if (value is VisualElement element && element.Resources.TryGetValue(key, out var resource)) {
                        return resource;
                    }
                }
                // Application.Current can be null, for example before an application instance
                // exists. In that case the application level is skipped and the lookup falls
                // through to null.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appResource)) {
                    return appResource;
                }
                return null;
            }
        }
    }
}
