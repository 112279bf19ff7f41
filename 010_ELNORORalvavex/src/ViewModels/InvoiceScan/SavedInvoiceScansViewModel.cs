/*
 * Lists the invoice scans held in the repository cache, newest first, and opens a chosen one for
 * further editing. UpdateModel loads the list in the constructor and again on every appearance.
 * InvoiceScanDataSelectedAsync copies the chosen scan's documents into the temporary document
 * cache, then navigates to the submit page with the scan passed as the CacheData query parameter.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ELNORO.Ralvavex.Models.Cache;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;

namespace ELNORO.Ralvavex.ViewModels.InvoiceScan;

public partial class SavedInvoiceScansViewModel : ViewModelBase
{
    #region Properties, Indexers
    [ObservableProperty]
    ObservableCollection<InvoiceScanCacheData> itemList;

    [ObservableProperty]
    InvoiceScanCacheData selectedItem;

    /// <summary>
    /// False hides the list; it is set to false only on Android, and only when there are no items.
    /// </summary>
    [ObservableProperty]
    bool showData;
    #endregion

    #region Fields
    private readonly IRepository _repository;
    #endregion

    #region Initialization
    public SavedInvoiceScansViewModel(IRepository repository,
                                      INavigationService navigationService,
                                      ISettingsService settingsService) : base(navigationService, settingsService)
    {
        _repository = repository;
        this.Title = "Belege bearbeiten";
        // Loading here fills the list before the first appearance.
        UpdateModel();
    }

    public override async Task AppearAsync()
    {
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            await Task.Delay(SettingsService.ShortDelay);
        }

        UpdateModel();
    }
    #endregion

    #region Commands
    [RelayCommand]
    private async Task InvoiceScanDataSelectedAsync(InvoiceScanCacheData value)
    {
        SelectedItem = null;
        // Clearing the selection runs this command again with null: nothing is opened then.
        if (value == null) return;
        // The temporary cache is emptied first, so it ends up holding only this scan's documents.
        _repository.DeleteInvoiceScanDocumentTempCacheData();

        var invoiceScanDocumentCacheDataList = _repository.GetInvoiceScanDocumentCacheDataByProcessId(value.ProcessId);

        if (invoiceScanDocumentCacheDataList != null)
        {
            foreach (var data in invoiceScanDocumentCacheDataList)
            {
                // Only the Id of each listed document is used; its stored data is loaded
                // separately by Id through GetInvoiceScanDocumentCacheData.
                _repository.SaveInvoiceScanDocumentTempCacheData(new DocumentTempCacheData
                {
                    Id = data.Id,
                    Data = _repository.GetInvoiceScanDocumentCacheData(data.Id).Data
                });
            }
        }

        await NavigationService.NavigateToAsync("SubmitInvoice", new ShellNavigationQueryParameters
        {
            { "CacheData", value }
        });
    }
    #endregion

    #region Methods
    private void UpdateModel()
    {
        try
        {
            ShowData = true;
            var items = _repository.GetInvoiceScanCacheData();

            // When the repository returns null, ItemList keeps its previous contents.
            if (items != null)
            {
                // Sorting by Date descending puts the oldest scan last, and that one is flagged
                // IsLast. E.g. dates 3, 1, 2 give the order 3, 2, 1, with IsLast on 1.
                var itemList = items.OrderByDescending(l => l.Date).ToList();

                if (itemList.Count > 0)
                {
                    itemList.Last().IsLast = true;
                }
                ItemList = new ObservableCollection<InvoiceScanCacheData>(itemList);
            }

            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                if (ItemList == null || ItemList.Count == 0)
                {
                    ShowData = false;
                }
            }
        }
        catch (Exception)
        {
        }
    }
    #endregion
}
