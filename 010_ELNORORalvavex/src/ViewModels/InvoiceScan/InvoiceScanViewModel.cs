/*
 * Builds the receipts start menu as a list of groups and turns taps on its entries into
 * navigation. Each AppearAsync calls SetData, which rebuilds ItemList from scratch. The list
 * starts with an optional info group that names the user's collection method, followed by three
 * action groups. The middle action entry shows how many scans the repository holds in its cache.
 * GetPageDetailsAsync picks the route from the tapped entry's Type, and Info entries lead nowhere.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;
using Microsoft.Maui.Devices;
using ELNORO.Data.Models.WelvaZo.Authentication;

namespace ELNORO.Ralvavex.ViewModels.InvoiceScan;

public partial class InvoiceScanViewModel : ViewModelBase
{
    #region Properties, Indexers
    /// <summary>
    /// Bound list of groups; SetData replaces it as a whole instead of editing it in place.
    /// </summary>
    [ObservableProperty]
    ObservableCollection<SelectListGroup> itemList;

    /// <summary>
    /// GetPageDetailsAsync sets this back to null on every tap, so no entry stays selected.
    /// </summary>
    [ObservableProperty]
    Select selectedItem;

    [ObservableProperty]
    int invoiceScanDataListCount;
    #endregion

    #region Fields
    private readonly IRepository _repository;
    #endregion

    #region Initialization
    public InvoiceScanViewModel(IRepository repository,
                                INavigationService navigationService,
                                ISettingsService settingsService) : base(navigationService, settingsService)
    {
        _repository = repository;
        this.Title = "Belege";
        // Starts as an empty collection, so the bound list has a value before the first
        // AppearAsync fills it.
        ItemList = [];
    }

    public override async Task AppearAsync()
    {
        // On iOS only, waits SettingsService.ShortDelay before building the list; other platforms
        // build it at once.
        if(DeviceInfo.Platform == DevicePlatform.iOS)
        {
            await Task.Delay(SettingsService.ShortDelay);
        }

        // Rebuilding on every appearance, not once, keeps the count on the edit entry in step with
        // scans saved or removed since the last visit.
        SetData();
    }
    #endregion

    #region Commands
    [RelayCommand]
    private Task GetPageDetailsAsync(Select value)
    {
        // Runs for the tapped entry; a null value only clears the selection.
        SelectedItem = null;

        if (value != null)
        {
            switch (value.Type)
            {
                case Select.SelectType.Add:
                    // Empties the temporary document cache before a new receipt starts, so
                    // documents copied there when an earlier scan was opened are not carried over.
                    _repository.DeleteInvoiceScanDocumentTempCacheData();
                    NavigationService.NavigateToAsync("SubmitInvoice/InvoiceDocuments?ActionData=New");
                    break;

                case Select.SelectType.Submitting:
                    NavigationService.NavigateToAsync("SavedInvoiceScans");
                    break;

                case Select.SelectType.Submitted:
                    NavigationService.NavigateToAsync("InvoiceTransactions");
                    break;
            }
        }

        // The navigation calls above are started but not awaited, so this returns a completed task
        // at once.
        return Task.CompletedTask;
    }
    #endregion

    #region Methods
    private void SetData()
    {
        // Maps the user's collection method to its display label; any other value gives an empty
        // string, and then the info group is left out. E.g. DeliverySlip gives "Lieferschein" and
        // four groups in total, while an unmapped value gives three.
        var collectionMethod = SettingsService.User.RalvavexCollectionMethod switch
        {
             ELNORO.Data.Models.WelvaZo.Authentication.User.CollectionMethod.Invoice => "Rechnung",
             ELNORO.Data.Models.WelvaZo.Authentication.User.CollectionMethod.DeliverySlip => "Lieferschein",
             _ => ""
        };

        // Main SelectListGroup
        var groups = new List<SelectListGroup>();

        // Add SelectListGroups with info
        if (!string.IsNullOrEmpty(collectionMethod))
        {
            groups.Add(new SelectListGroup(
            [
                new Select()
                {
                    Type = Select.SelectType.Info,
                    Description = collectionMethod,
                    Image = "",
                    Name = "Ihre Punkte-Sammelmethode ist",
                    ItemCount = 0,
                    ShowLine = true
                },
            ], "Sammelmethode"));
        }

        // Add SelectListGroups with actions
        var groupsWithActions = new List<SelectListGroup>();
        var group1 =
        new SelectListGroup(
        [
            new Select()
            {
                Type = Select.SelectType.Add,
                Description = "Beleg zum Einreichen vorbereiten",
                Image = "r_einreichen.png",
                Name = "Beleg einreichen",
                ItemCount = 0,
                ShowLine = true
            },
        ], "Beleg einreichen");
        // This is the only entry that carries a count: the number of cached invoice scans, or 0
        // when the repository returns null.
        var group2 =
        new SelectListGroup(
        [
            new Select()
            {
                Type = Select.SelectType.Submitting,
                Description = "Nicht eingereichte Belege",
                Image = "r_bearbeiten.png",
                Name = "Belege bearbeiten",
                ItemCount = GetInvoiceScanDataListCount(),
                ShowLine = false
            },
        ], "Belege nicht eingereicht");
        var group3 =
        new SelectListGroup(
        [
            new Select()
            {
                Type = Select.SelectType.Submitted,
                Description = "Eingereichte Belege",
                Image = "r_eingereicht.png",
                Name = "Statusansicht Belege",
                ItemCount = 0,
                ShowLine = false
            }
        ], "Belege eingereicht");

        groupsWithActions.Add(group1);
        groupsWithActions.Add(group2);
        groupsWithActions.Add(group3);

        // Action groups go after the info group, so the info group, when present, is always first.
        groups.AddRange(groupsWithActions);

        // Set binding for items
        ItemList = new ObservableCollection<SelectListGroup>(groups);
    }

    private int GetInvoiceScanDataListCount()
    {
        var invoiceScans = _repository.GetInvoiceScanCacheData();

        // A null result from the repository counts as zero scans.
        return invoiceScans?.Count ?? 0;
    }
    #endregion
}
