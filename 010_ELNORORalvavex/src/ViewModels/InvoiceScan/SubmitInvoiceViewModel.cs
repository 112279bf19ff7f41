/*
 * Backs a screen where a user reviews an invoice scan and then submits it, saves it to the local
 * cache or deletes it. The scan data arrives through Shell query attributes. It comes either as a
 * cached scan, whose documents are then loaded from the repository by process id, or as a list of
 * sorted documents, which creates a scan dated now if none exists yet. SetButtons derives the
 * three enabled flags from the scan data, and each flag refreshes its command's CanExecute. Submit
 * checks platform status, document presence and user permission before moving to the submitting
 * page, while save and delete update the cache and return to the saved scans list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ELNORO.Ralvavex.Classes;
using ELNORO.Ralvavex.Models.Cache;
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Models.Interfaces;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;
using ELNORO.Ralvavex.Views.InvoiceScan;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;

namespace ELNORO.Ralvavex.ViewModels.InvoiceScan
{
    public partial class SubmitInvoiceViewModel : ViewModelBase
    {
        /// <summary>
        /// Stays null until ApplyQueryAttributes supplies a cached scan or documents, and every
        /// command returns early while it is null.
        /// </summary>
        [ObservableProperty] InvoiceScanGuiData _invoiceScanData;

        /// <summary>
        /// The NotifyCanExecuteChangedFor attribute makes the generated property raise
        /// CanExecuteChanged on the named command whenever the flag changes, so the button follows
        /// SetButtons; the two flags below work the same way.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SubmitInvoiceScanTapCommand))]
        bool _submitInvoiceScanEnabled;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveInvoiceScanTapCommand))]
        bool _saveInvoiceScanEnabled;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(DeleteInvoiceScanTapCommand))]
        bool _deleteInvoiceScanEnabled;

        private readonly IRepository _repository;

        /// <summary>
        /// Holds the documents that are shown on the documents screen and bundled with the scan on
        /// save and submit; it stays null when no query has supplied any.
        /// </summary>
        private List<SortDocumentData> _documents;
    #region Commands

        [RelayCommand]
        private async Task DocumentsTapAsync()
        {
            // The current list is passed as it is, including when it is null.
            await NavigationService.NavigateToAsync("InvoiceDocuments", new ShellNavigationQueryParameters() { { "QueryData", _documents} });
        }

        [RelayCommand (CanExecute = nameof(SubmitInvoiceScanCanExecute))]
        private async Task SubmitInvoiceScanTapAsync()
        {
            if (InvoiceScanData == null)
            {
                return;
            }

            var platformStatus = await _repository.GetPlatformStatus(true);

            // Any one of lost connectivity, platform offline or invoice scanning offline blocks
            // submission, and the alert prefixes the status's own DisplayText to the service
            // center hint.
            if (!platformStatus.Connectivity || platformStatus.PlatformOffline || platformStatus.InvoiceScanOffline)
            {
                await Shell.Current.DisplayAlert("Einreichen", platformStatus.DisplayText + " Sollte das Problem weiterhin bestehen, melden Sie sich bitte in unserem Service Center unter " + SettingsService.ServiceCenterNr + ".", "Okay");
                return;
            }

            // Both the stored count and the actual list must be non-empty. For example, a cached
            // scan with DocumentCount 2 whose document cache entry was not found leaves _documents
            // null and stops here.
            if (InvoiceScanData.DocumentCount == 0 || _documents == null || _documents.Count == 0)
            {
                await Shell.Current.DisplayAlert("Einreichen", "Dieser Vorgang enthält keine Dokumente. Bitte löschen Sie gegebenen Falls bereits hinzugefügte Dokumente und fügen Sie dem Vorgang die Dokumente neu hinzu. Sollte das Problem weiterhin bestehen, melden Sie sich bitte in unserem Service Center unter " + SettingsService.ServiceCenterNr + ".", "Okay");
                return;
            }

            // The busy indicator covers only the user refresh, not the alerts around it.
            IsBusy = true;

            var userUpdated = await _repository.UpdateUser();

            IsBusy = false;

            // A false result from UpdateUser gives the generic technical problem message, not the
            // permission message.
            if (userUpdated)
            {
                var user = SettingsService.User;

                // Submission needs points collection allowed and no input ban; a null user falls
                // into the not-permitted message.
                if (user is { RalvavexEarn: true, RalvavexInputBan: false })
                {
                    // The id is assigned before the confirmation prompt, so a cancelled submission
                    // still leaves the new id on the in-memory scan.
                    if (InvoiceScanData.ProcessId == Guid.Empty)
                    {
                        InvoiceScanData.ProcessId = Guid.NewGuid();
                    }
                
                    if (await Shell.Current.DisplayAlert("Einreichen", "Mit dem Absenden bestätige ich, den Beleg nur einmal für das Sammeln von Ralvavex Bonuspunkten zu nutzen. Ich bestätige außerdem, dass der Beleg auf den Betrieb ausgestellt wurde, auf welchen dieses Ralvavex Konto registriert wurde.", "Absenden", "Abbrechen"))
                    {
                        // The scan and its documents are bundled as QueryData for the submitting
                        // page, which receives them there.
                        await NavigationService.NavigateToAsync("SubmittingInvoice", new ShellNavigationQueryParameters() { { "QueryData", new InvoiceScanGuiDataWithDocuments(InvoiceScanData, _documents) } });
                    }
                }
                else
                {
                    await Shell.Current.DisplayAlert("Einreichen", "Sie sind aktuell nicht zugelassen, um Belege einzureichen.\n\nBitte wenden Sie sich an Ihren Bonusverantwortlichen oder melden Sie sich in unserem Service Center unter " + SettingsService.ServiceCenterNr + ".", "Okay");
                }
            }
            else
            {
                await Shell.Current.DisplayAlert("Einreichen", "Es ist ein technisches Problem aufgetreten, bitte versuchen Sie es später noch einmal. Sollte das Problem weiterhin bestehen, melden Sie sich bitte in unserem Service Center unter " + SettingsService.ServiceCenterNr + ".", "Okay");
            }
        }

        [RelayCommand (CanExecute = nameof(SaveInvoiceScanCanExecute))]
        private async Task SaveInvoiceScanTapAsync()
        {
            if (InvoiceScanData == null)
            {
                return;
            }

            // A scan that has never been saved has an empty id, and the id assigned here becomes
            // the cache key used by later updates and deletes.
            if (InvoiceScanData.ProcessId == Guid.Empty)
            {
                InvoiceScanData.ProcessId = Guid.NewGuid();
            }
            
            _repository.AddOrUpdateInvoiceScanCacheData(new InvoiceScanGuiDataWithDocuments(InvoiceScanData, _documents));
            
            // If the page below this one is the saved scans list, ".." goes back to it; otherwise
            // "../SavedInvoiceScans" pops this page and opens the list. With fewer than two pages
            // on the stack, no navigation happens.
            var navStackCt = Shell.Current.Navigation.NavigationStack.Count;
            if (navStackCt >= 2)
            {
                if (Shell.Current.Navigation.NavigationStack[navStackCt - 2] is SavedInvoiceScansView)
                {
                    await NavigationService.NavigateToAsync("..", null);
                }
                else
                {
                    await NavigationService.NavigateToAsync("../SavedInvoiceScans", null);
                }
            }
        }
    
        [RelayCommand (CanExecute = nameof(DeleteInvoiceScanCanExecute))]
        private async Task DeleteInvoiceScanTapAsync()
        {
            if (InvoiceScanData == null)
            {
                return;
            }

            var delete = await Shell.Current.DisplayAlert("Beleg", "Beleg löschen?", "Löschen", "Abbrechen");

            if (delete)
            {
                // The cache entry is removed by ProcessId, and the temporary document cache is
                // then cleared as well, whatever the id was.
                _repository.DeleteInvoiceScanCacheData(InvoiceScanData.ProcessId);
                
                _repository.DeleteInvoiceScanDocumentTempCacheData();
                
                var navStackCt = Shell.Current.Navigation.NavigationStack.Count;
                if (navStackCt >= 2)
                {
                    if (Shell.Current.Navigation.NavigationStack[navStackCt - 2] is SavedInvoiceScansView)
                    {
                        await NavigationService.NavigateToAsync("..", null);
                    }
                    else
                    {
                        await NavigationService.NavigateToAsync("../SavedInvoiceScans", null);
                    }
                }
            }
        }
    #endregion Commands

    #region Life Cycle

        /// <summary>
        /// At construction InvoiceScanData is still null, so SetButtons disables all three
        /// commands.
        /// </summary>
        public SubmitInvoiceViewModel(IRepository repository, INavigationService navigationService, ISettingsService settingsService) : base (navigationService, settingsService)
        {
            _repository = repository;
            Title = "Beleg einreichen";
            SetButtons();
        }

        public override async Task AppearAsync()
        {
            // On iOS the button refresh waits ShortDelay before it runs; on other platforms it
            // runs at once.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                await Task.Delay(SettingsService.ShortDelay);
            }
            
            // This recomputes the flags from the data that ApplyQueryAttributes set, since that
            // method does not call SetButtons itself.
            SetButtons();
        }

        public override void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query != null)
            {
                if (query.TryGetValue("CacheData", out var cacheData))
                {
                    if (cacheData is InvoiceScanCacheData scanCacheData)
                    {
                        InvoiceScanData = new InvoiceScanGuiData(scanCacheData);

                        // If no document entry exists for the id, _documents keeps whatever value
                        // it held before.
                        var documentCacheData = _repository.GetInvoiceScanDocumentCacheDataByProcessId(scanCacheData.ProcessId);
                        if (documentCacheData != null)
                        {
                            _documents = documentCacheData.DocumentCacheDataToSortDocumentData();
                        }
                    }
                }

                // A non-empty list replaces the documents and the count; an empty list or a value
                // of another type changes neither.
                if (query.TryGetValue("DocumentsData", out var documentsData))
                {
                    if (documentsData is List<SortDocumentData> documents)
                    {
                        if (documents.Count > 0)
                        {
                            if (InvoiceScanData == null)
                            {
                                InvoiceScanData = new InvoiceScanGuiData
                                {
                                    Date = DateTime.Now
                                };
                            }
                            
                            _documents = documents;
                            InvoiceScanData.DocumentCount = documents.Count;
                        }
                    }

                    // Only a scan that already has a process id, which save or submit assigns, is
                    // written back to the cache, so the new documents persist for it; a fresh scan
                    // stays uncached until it is saved.
                    if (InvoiceScanData != null && InvoiceScanData.ProcessId != Guid.Empty)
                    {
                        _repository.AddOrUpdateInvoiceScanCacheData(new InvoiceScanGuiDataWithDocuments(InvoiceScanData, _documents));
                    }
                }

                // Only a writable dictionary is cleared, because Clear on a read-only one would
                // throw.
                if (!query.IsReadOnly) query.Clear();
            }
        }
    #endregion Life Cycle
    
    #region private methods
        /// <summary>
        /// All flags are reset first and then derived. Delete needs an assigned id, while submit
        /// and save need at least one document. For example, a new scan with 3 documents and an
        /// empty id enables submit and save but not delete.
        /// </summary>
        private void SetButtons()
        {
            SubmitInvoiceScanEnabled = false;
            SaveInvoiceScanEnabled = false;
            DeleteInvoiceScanEnabled = false;

            if (InvoiceScanData != null)
            {
                DeleteInvoiceScanEnabled = InvoiceScanData.ProcessId != Guid.Empty;

                SubmitInvoiceScanEnabled = InvoiceScanData.DocumentCount > 0;
                SaveInvoiceScanEnabled = InvoiceScanData.DocumentCount > 0;
            }
        }
    #endregion private methods

    #region CanExecute
        /// <summary>
        /// Each CanExecute method only returns its flag, so the command state changes only through
        /// SetButtons.
        /// </summary>
        private bool SubmitInvoiceScanCanExecute()
        {
            return SubmitInvoiceScanEnabled;
        }

        private bool SaveInvoiceScanCanExecute()
        {
            return SaveInvoiceScanEnabled;
        }

        private bool DeleteInvoiceScanCanExecute()
        {
            return DeleteInvoiceScanEnabled;
        }
    #endregion
    }
}
