using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;
using ELNORO.Ralvavex.ViewModels.InvoiceScan;

namespace ELNORO.Ralvavex.Views.InvoiceScan;

public partial class TransactionView : ContentPageBase
{
    /// <summary>
    /// Binding context is set before InitializeComponent so bindings created while the XAML loads
    /// resolve against the view model straight away.
    /// </summary>
    public TransactionView(InvoiceTransactionsViewModel viewModel)
	{
        BindingContext = viewModel;
        InitializeComponent();
    }

    private DataTemplate CreateTransactionTemplate()
    {
        return new DataTemplate(CreateTransactionItemView);
    }

    /// <summary>
    /// Builds one list row: number, date and optional distributor on the left, points, status icon
    /// and arrow on the right, with a separator below. Every row gets its own fresh set of views.
    /// </summary>
    private object CreateTransactionItemView()
    {
        var container = new VerticalStackLayout
        {
            VerticalOptions = LayoutOptions.Start
        };
        container.SetAppTheme<object>(VisualElement.BackgroundColorProperty,
            FindResource("InvoiceScanBackgroundColor04"),
            FindResource("InvoiceScanBackgroundColor04Dark"));

        // Columns: text (fills the rest), points (sized to content), status icon (60), arrow (20).
        // Row 3 is a fixed 6-unit strip that holds the separator.
        var grid = new Grid
        {
            Padding = new Thickness(15, 10, 0, 1),
            BackgroundColor = Colors.Transparent,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(new GridLength(60)),
                new ColumnDefinition(new GridLength(20))
            },
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(new GridLength(6))
            }
        };

        var processNumberLabel = new Label
        {
            BackgroundColor = Colors.Transparent,
            Style = (Style)FindResource("SizeL"),
            VerticalOptions = LayoutOptions.End
        };
        Grid.SetRow(processNumberLabel, 0);
        Grid.SetColumn(processNumberLabel, 0);
        processNumberLabel.SetBinding(Label.TextProperty, nameof(InvoiceTransaction.ProcessNumber));
        processNumberLabel.SetAppTheme<object>(Label.TextColorProperty,
            FindResource("InvoiceScanTextColor01"),
            FindResource("InvoiceScanTextColor01Dark"));
        grid.Children.Add(processNumberLabel);

        var timestampLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Start
        };
        Grid.SetRow(timestampLabel, 1);
        Grid.SetColumn(timestampLabel, 0);
        timestampLabel.SetBinding(Label.TextProperty,
            new Binding(nameof(InvoiceTransaction.Timestamp),
                converter: (IValueConverter)FindResource("DateToStringConverter")));
        timestampLabel.SetAppTheme<object>(Label.TextColorProperty,
            FindResource("InvoiceScanTextColor02"),
            FindResource("InvoiceScanTextColor02Dark"));
        grid.Children.Add(timestampLabel);

        var distributerLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Start
        };
        Grid.SetRow(distributerLabel, 2);
        Grid.SetColumn(distributerLabel, 0);
        // The distributor spans the text, points and status columns, leaving the arrow column
        // free, so a long name can run under the points and icon.
        Grid.SetColumnSpan(distributerLabel, 3);
        // The row is hidden when the distributor name gives a not-visible result from the
        // converter, so the Auto row collapses for entries with no distributor.
        distributerLabel.SetBinding(VisualElement.IsVisibleProperty,
            new Binding(nameof(InvoiceTransaction.DistributerName),
                converter: (IValueConverter)FindResource("VisibilityConverter")));
        distributerLabel.SetBinding(Label.TextProperty, nameof(InvoiceTransaction.DistributerName));
        distributerLabel.SetAppTheme<object>(Label.TextColorProperty,
            FindResource("InvoiceScanTextColor01"),
            FindResource("InvoiceScanTextColor01Dark"));
        grid.Children.Add(distributerLabel);

        // The "+ " prefix is a fixed span, so the points value is bound by itself and the sign
        // never comes from the model.
        var plusSpan = new Span
        {
            FontAttributes = FontAttributes.Bold,
            Style = (Style)FindResource("SizeM"),
            Text = "+ "
        };
        var pointsSpan = new Span
        {
            FontAttributes = FontAttributes.Bold,
            Style = (Style)FindResource("SizeM")
        };
        pointsSpan.SetBinding(Span.TextProperty, nameof(InvoiceTransaction.Points));
        var pointsText = new FormattedString();
        pointsText.Spans.Add(plusSpan);
        pointsText.Spans.Add(pointsSpan);

        var pointsLabel = new Label
        {
            BackgroundColor = Colors.Transparent,
            HorizontalTextAlignment = TextAlignment.End,
            VerticalTextAlignment = TextAlignment.Center,
            FormattedText = pointsText
        };
        Grid.SetRow(pointsLabel, 0);
        Grid.SetRowSpan(pointsLabel, 2);
        Grid.SetColumn(pointsLabel, 1);
        // The "greater-zero" parameter hides the whole label, prefix included, when the entry
        // earned no points.
        pointsLabel.SetBinding(VisualElement.IsVisibleProperty,
            new Binding(nameof(InvoiceTransaction.Points),
                converter: (IValueConverter)FindResource("VisibilityConverter"),
                converterParameter: "greater-zero"));
        grid.Children.Add(pointsLabel);

        var statusImage = new Image
        {
            BackgroundColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(statusImage, 0);
        Grid.SetRowSpan(statusImage, 2);
        Grid.SetColumn(statusImage, 2);
        statusImage.SetBinding(Image.SourceProperty,
            new Binding(nameof(InvoiceTransaction.Status),
                converter: (IValueConverter)FindResource("InvoiceScanTransactionTypeToImageConverter")));
        grid.Children.Add(statusImage);

        var arrowImage = new Image
        {
            Margin = new Thickness(0, 0, 10, 0),
            Aspect = Aspect.AspectFit,
            BackgroundColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.End,
            Source = ImageSource.FromFile("pfeil_rechts.png"),
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(arrowImage, 0);
        // The arrow spans the three content rows and stays vertically centred beside the text
        // whether or not the distributor line is shown.
        Grid.SetRowSpan(arrowImage, 3);
        Grid.SetColumn(arrowImage, 3);
        grid.Children.Add(arrowImage);

        var separator = new BoxView
        {
            Margin = new Thickness(0, 5, 0, 0),
            HeightRequest = 1,
            Opacity = 0.5,
            VerticalOptions = LayoutOptions.End,
            Color = (Color)FindResource("LineColor")
        };
        Grid.SetRow(separator, 3);
        Grid.SetColumn(separator, 0);
        Grid.SetColumnSpan(separator, 4);
        grid.Children.Add(separator);

        container.Children.Add(grid);
        return container;
    }

    /// <summary>
    /// Looks up the page's own resources first, then the application's, so a key defined on the
    /// page overrides the app-wide one. Returns null when neither has the key; the casts to Style,
    /// IValueConverter and Color pass that null on.
    /// </summary>
    private object FindResource(string key)
    {
        if (Resources != null && Resources.TryGetValue(key, out var pageValue))
            return pageValue;

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            return appValue;

        return null;
    }
}
