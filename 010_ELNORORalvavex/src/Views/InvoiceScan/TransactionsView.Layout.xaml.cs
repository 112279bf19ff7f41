/*
 * Builds the transactions page in code: a toolbar info button, a start and end date row, and a
 * pull-to-refresh list of items beneath them. Every control binds by property path to the page's
 * BindingContext, and the paths come from nameof on TransactionsViewModel members, so renaming one
 * of them updates the path here too. Picking a date, selecting a list item and pulling to refresh
 * each invoke a command on that context.
 */
using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;

namespace ELNORO.Ralvavex.Views.InvoiceScan;

/// <inheritdoc />
public partial class TransactionsView : ContentPageBase
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public TransactionsView()
    {
        // InitializeComponent runs first. BuildLayout then assigns Content, which replaces any
        // content the markup part set.
        InitializeComponent();
        BuildLayout();
    }

    private void BuildLayout()
    {
        var infoItem = new ToolbarItem { Text = "Info" };
        infoItem.SetBinding(MenuItem.CommandProperty, nameof(TransactionsViewModel.ShowInfoCommand));
        ToolbarItems.Add(infoItem);

        var startRow = CreateDateRow(
            nameof(TransactionsViewModel.Von),
            nameof(TransactionsViewModel.StartDate),
            nameof(TransactionsViewModel.StartMaximumDate),
            nameof(TransactionsViewModel.StartMinimumDate));

        var endRow = CreateDateRow(
            nameof(TransactionsViewModel.Bis),
            nameof(TransactionsViewModel.EndDate),
            nameof(TransactionsViewModel.EndMaximumDate),
            nameof(TransactionsViewModel.EndMinimumDate));

        var dateArea = new VerticalStackLayout
        {
            Padding = new Thickness(10),
            Spacing = 5,
            Children = { startRow, endRow }
        };

        var collectionView = new CollectionView
        {
            SelectionMode = SelectionMode.Single,
            ItemTemplate = new DataTemplate(() =>
            {
                var label = new Label { Padding = new Thickness(10, 5) };
                // The "." path binds the whole item, so each row shows the item's string form.
                label.SetBinding(Label.TextProperty, ".");
                return label;
            })
        };
        collectionView.SetBinding(ItemsView.ItemsSourceProperty, nameof(TransactionsViewModel.ItemList));
        collectionView.SetBinding(SelectableItemsView.SelectedItemProperty, nameof(TransactionsViewModel.SelectedItem), BindingMode.TwoWay);
        collectionView.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, nameof(TransactionsViewModel.GetTransactionDetailsCommand));
        // The parameter is bound to the list's own SelectedItem, so the details command receives
        // the newly selected item.
        collectionView.SetBinding(SelectableItemsView.SelectionChangedCommandParameterProperty,
            new Binding(nameof(SelectableItemsView.SelectedItem), source: collectionView));

        var refreshView = new RefreshView { Content = collectionView };
        refreshView.SetBinding(RefreshView.CommandProperty, nameof(TransactionsViewModel.UpdateDataCommand));
        // TwoWay lets the pull gesture set IsRefreshing to true and lets the view model clear it
        // when the update ends.
        refreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(TransactionsViewModel.IsRefreshing), BindingMode.TwoWay);

        // The first row sizes to the date area, and the list fills the remaining height.
        var grid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            }
        };
        grid.Add(dateArea, 0, 0);
        grid.Add(refreshView, 0, 1);

        Content = grid;
    }

    /// <summary>
    /// Builds one label and picker row. The four paths let the same method serve both the start and
    /// the end of the range.
    /// </summary>
    private static View CreateDateRow(string labelPath, string datePath, string maximumPath, string minimumPath)
    {
        var label = new Label { VerticalOptions = LayoutOptions.Center };
        label.SetBinding(Label.TextProperty, labelPath);

        var picker = new DatePicker();
        picker.SetBinding(DatePicker.DateProperty, datePath, BindingMode.TwoWay);
        // The converter negates IsBusy, so the picker is disabled while the context reports busy.
        picker.SetBinding(IsEnabledProperty,
            new Binding(nameof(TransactionsViewModel.IsBusy), converter: new InvertedBoolConverter()));
        picker.SetBinding(DatePicker.MaximumDateProperty, maximumPath);
        picker.SetBinding(DatePicker.MinimumDateProperty, minimumPath);

        var dateChanged = new EventToCommandBehavior { EventName = nameof(DatePicker.DateSelected) };
        // A behavior does not take the picker's BindingContext on its own, so it is bound here to
        // let the command path resolve.
        dateChanged.SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: picker));
        dateChanged.SetBinding(EventToCommandBehavior.CommandProperty, nameof(TransactionsViewModel.DateChangedCommand));
        picker.Behaviors.Add(dateChanged);

        var row = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star }
            },
            ColumnSpacing = 10
        };
        row.Add(label, 0, 0);
        row.Add(picker, 1, 0);
        return row;
    }
}
