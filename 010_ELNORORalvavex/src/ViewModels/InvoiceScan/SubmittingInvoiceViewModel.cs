/*
 * Submits a scanned receipt when the page appears and turns the repository's answer into a result
 * screen. ApplyQueryAttributes has to run first: it stores the navigation data, copies its process
 * number and clears ShowResult so that AppearAsync will submit. SubmitInvoice chooses the message
 * texts and a list of two action groups from the result. For Unknown, Error, Invalid and
 * Maintenance it keeps the receipt in the scan cache, and for Okay and Manual it deletes it.
 * Tapping an action runs ItemSelectedAsync, which navigates to a route built from the root route.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan;
using static ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Enums;
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
namespace ELNORO.Ralvavex.ViewModels.InvoiceScan
{
    public partial class SubmittingInvoiceViewModel : ViewModelBase
    {
        /// <summary>
        /// Also works as a guard: once a result is shown, later appearances do not submit again
        /// until ApplyQueryAttributes sets it back to false.
        /// </summary>
        [ObservableProperty]
        private bool _showResult;

        [ObservableProperty]
        private string _resultMessage;

        /// <summary>
        /// Short status phrase for the result screen. Invalid shares the "was transmitted" wording
        /// with Okay and Manual even though the receipt is kept in the cache.
        /// </summary>
        [ObservableProperty]
        private string _resultSubmitMessage;

        [ObservableProperty]
        private string _processNumber;

        /// <summary>
        /// Bound to the list's selection and set back to null on each pick in ItemSelectedAsync.
        /// </summary>
        [ObservableProperty]
        private Select _selectedItem;

        /// <summary>
        /// Replaced as a whole after each submission with the groups chosen for that result.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<SelectListGroup> _itemList;

        private readonly IRepository _repository;

        /// <summary>
        /// Set only by ApplyQueryAttributes. SubmitInvoice and both cache helpers read it, so it
        /// must hold data before AppearAsync submits.
        /// </summary>
        private InvoiceScanGuiDataWithDocuments _invoiceScanData;

        public SubmittingInvoiceViewModel(IRepository repository, INavigationService navigationService, ISettingsService settingsService) : base( navigationService, settingsService)
        {
            _repository = repository;
            Title = "Beleg einreichen";
        }
       
        [RelayCommand]
        private async Task ItemSelectedAsync(Select appItem)
        {
            SelectedItem = null;
            // Clearing the selection runs this command again with null: nothing is opened then.
            if (appItem == null) return;

            // Every target is built on this root route. For example, Submitting becomes the root
            // route followed by "/SavedInvoiceScans".
            var navString = NavigationService.RouteToRoot();

            switch (appItem.Type)
            {
                case Select.SelectType.Add:
                    // Add removes the temporary document cache before going back to the root, so
                    // the next receipt does not begin with the previous scan's documents.
                    _repository.DeleteInvoiceScanDocumentTempCacheData();
                    await NavigationService.NavigateToAsync(navString);
                    break;
                case Select.SelectType.Submitting:
                    await NavigationService.NavigateToAsync($"{navString}/SavedInvoiceScans");
                    break;
                case Select.SelectType.Submitted:
                    await NavigationService.NavigateToAsync($"{navString}/InvoiceTransactions");
                    break;
                case Select.SelectType.ServiceCenter:
                    // Opens the phone dialer through a tel: URI with the configured number, then
                    // returns to the root so the result page is left behind.
                    await Launcher.OpenAsync(new Uri($"tel:{SettingsService.ServiceCenterCall}"));
                    await NavigationService.NavigateToAsync(navString);
                    break;
            }
        }

        [RelayCommand]
        private async Task CloseTappedAsync()
        {
            // Closing skips the action list and goes straight back to the root route.
            await NavigationService.NavigateToAsync(NavigationService.RouteToRoot());
        }

        public override async Task AppearAsync()
        {
            //Delay because otherwise Label is not visible as expected
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // The delay length comes from settings and applies only on iOS. Other platforms
                // submit at once.
                await Task.Delay(SettingsService.ShortDelay);
            }

            // A receipt that is being or has been submitted is not sent again when the page
            // reappears; new navigation data hides the result and allows the next submission.
            if (IsBusy || ShowResult) return;

            await SubmitInvoice();
        }
        
        /// <summary>
        /// Takes the receipt to submit from the "QueryData" entry. When that key is present,
        /// ShowResult is cleared so the next appearance submits.
        /// </summary>
        public override void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query != null)
            {
                if (query.TryGetValue("QueryData", out var data))
                {
                    // If the entry holds some other type, the earlier _invoiceScanData stays in
                    // place, but ShowResult is still reset below. The next appearance then submits
                    // that earlier data again.
                    if (data is InvoiceScanGuiDataWithDocuments navigationData)
                    {
                        _invoiceScanData = navigationData;
                        ProcessNumber = _invoiceScanData.InvoiceScanData.ProcessNumber;
                    }
                    ShowResult = false;
                }

                // Removes the entries after they are read so that a later call does not find them
                // again. A read-only dictionary is left as it is.
                if (!query.IsReadOnly) query.Clear();
            }
        }

        /// <summary>
        /// Runs on an appearance while no result is shown. It relies on ApplyQueryAttributes having
        /// set _invoiceScanData first.
        /// </summary>
        private async Task SubmitInvoice()
        {
            // IsBusy is set for the length of the request, so an appearance that arrives meanwhile
            // returns early in AppearAsync.
            IsBusy = true;
            var result = await _repository.SubmitInvoice(_invoiceScanData);
            IsBusy = false;
            // Starts empty. A result value with no case below leaves the action list empty, yet
            // ShowResult is still set to true.
            List<SelectListGroup> items = new List<SelectListGroup>();

            switch (result)
            {
                // Unknown and Error deliberately share the same message, actions and cache
                // handling.
                case SubmitInvoiceResult.Unknown:
                case SubmitInvoiceResult.Error:
                    ResultMessage = $"Entschuldigung - es ist ein technischer Fehler aufgetreten. Ihr Beleg wurde unter 'Nicht eingereichte Belege' gespeichert.\n\nBitte überprüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.\n\nSollte das Problem weiterhin bestehen, melden Sie sich in unserem Service Center unter {SettingsService.ServiceCenterNr}";
                    ResultSubmitMessage = "konnte nicht übermittelt werden.";

                    // On a failure the actions offer editing the unsent receipts or calling the
                    // service center. These match the Maintenance case.
                    items = new List<SelectListGroup>
                    {
                        new SelectListGroup(new List<Select>
                        {
                            new Select
                            {
                                Type = Select.SelectType.Submitting,
                                Description = "Nicht eingereichte Belege",
                                Image = "r_bearbeiten.png",
                                Name = "Belege bearbeiten"
                            }
                        },
                       "Belege nicht eingereicht"),
                       new SelectListGroup(new List<Select>
                        {
                            new Select
                            {
                                Type = Select.SelectType.ServiceCenter,
                                Description = "Service Center anrufen",
                                Image = "servicecenter.png",
                                Name = "Service Center"
                            }
                        },
                       "Service Center")
                    };
                   
                    // Keeps the receipt in the cache so that it can be found under the unsent
                    // receipts and sent again.
                    AddOrUpdateInvoiceScanCacheData();
                    break;

                case SubmitInvoiceResult.Invalid:
                    ResultMessage = "Wir konnten Ihren eingereichten Beleg nicht verarbeiten. Ihr Beleg wurde unter 'Nicht eingereichte Belege' gespeichert.\n\nBitte überprüfen Sie ob Sie wirklich einen gültigen Beleg eingereicht haben und die Qualität ausreichend ist.";
                    ResultSubmitMessage = "wurde übermittelt.";
                    // Same two actions as a failure, but the first group has a different heading.
                    items = new List<SelectListGroup>
                    {
                        new SelectListGroup(new List<Select>
                        {
                            new Select
                            {
                                Type = Select.SelectType.Submitting,
                                Description = "Nicht eingereichte Belege",
                                Image = "r_bearbeiten.png",
                                Name = "Belege bearbeiten"
                            }
                        },
                       "Beleg einreichen"),
                       new SelectListGroup(new List<Select>
                        {
                            new Select
                            {
                                Type = Select.SelectType.ServiceCenter,
                                Description = "Service Center anrufen",
                                Image = "servicecenter.png",
                                Name = "Service Center"
                            }
                        },
                       "Service Center")
                    };
                    // An invalid receipt is kept in the cache just as after a failure, despite the
                    // "was transmitted" wording.
                    AddOrUpdateInvoiceScanCacheData();
                    break;

                case SubmitInvoiceResult.Okay:
                    ResultMessage = "Vielen Dank! Ihr Beleg wird derzeit bearbeitet. Die Bearbeitung kann mehrere Tage in Anspruch nehmen.";
                    ResultSubmitMessage = "wurde übermittelt.";
                    // On success the actions offer submitting another receipt or opening the list
                    // of submitted receipts.
                    items = new List<SelectListGroup>
                    {
                        new SelectListGroup(new List<Select>
                        {
                            new Select
                            {
                                Type = Select.SelectType.Add,
                                Description = "Weiteren Beleg einreichen",
                                Image = "r_einreichen.png",
                                Name = "Beleg einreichen"
                            }
                        },
                        "Beleg einreichen"),
                        new SelectListGroup(new List<Select>
                        {
                           new Select
                            {
                                Type = Select.SelectType.Submitted,
                                Description = "Eingereichte Belege",
                                Image = "r_eingereicht.png",
                                Name = "Statusansicht Belege"
                            }
                        },
                       "Belege eingereicht")
                    };
                    // The receipt was accepted, so its cache entry is removed by the ProcessId of
                    // the submitted data.
                    DeleteInvoiceScanCacheData();
                    break;

                case SubmitInvoiceResult.Manual:
                    // Uses the ProcessNumber copied in ApplyQueryAttributes. It differs from Okay
                    // only in the message text.
                    ResultMessage = $"Vielen Dank! Ihr Beleg mit der Vorgangsnummer {ProcessNumber} wurde versendet. Ihr Beleg konnte leider nicht automatisiert gelesen werden und wird derzeit manuell überprüft. Ihre Bonuspunkte werden innerhalb der nächsten 14 Werktage auf Ihrem Punktekonto verbucht.";
                    ResultSubmitMessage = "wurde übermittelt.";
                    items = new List<SelectListGroup>
                    {
                        new SelectListGroup(new List<Select>
                        {
                            new Select
                            {
                                Type = Select.SelectType.Add,
                                Description = "Weiteren Beleg einreichen",
                                Image = "r_einreichen.png",
                                Name = "Beleg einreichen"
                            }
                        },
                        "Beleg einreichen"),
                        new SelectListGroup(new List<Select>
                        {
                           new Select
                            {
                                Type = Select.SelectType.Submitted,
                                Description = "Eingereichte Belege",
                                Image = "r_eingereicht.png",
                                Name = "Statusansicht Belege"
                            }
                        },
                       "Belege eingereicht")
                    };
                    // Handled like Okay: the manually reviewed receipt is no longer kept in the
                    // cache.
                    DeleteInvoiceScanCacheData();
                    break;

                case SubmitInvoiceResult.Maintenance:
                    // Maintenance uses the failure actions and keeps the receipt so it can be sent
                    // later.
                    ResultMessage = $"Das Kunden-System befindet sich aktuell im Wartungsmodus. Ihr Beleg wurde unter 'Nicht eingereichte Belege' gespeichert.\n\n Bitte versuchen Sie es später noch einmal.";
                    ResultSubmitMessage = "konnte nicht übermittelt werden.";
                    items = new List<SelectListGroup>
                    {
                        new SelectListGroup(new List<Select>
                        {
                            new Select
                            {
                                Type = Select.SelectType.Submitting,
                                Description = "Nicht eingereichte Belege",
                                Image = "r_bearbeiten.png",
                                Name = "Belege bearbeiten"
                            }
                        },
                       "Belege nicht eingereicht"),
                       new SelectListGroup(new List<Select>
                        {
                            new Select
                            {
                                Type = Select.SelectType.ServiceCenter,
                                Description = "Service Center anrufen",
                                Image = "servicecenter.png",
                                Name = "Service Center"
                            }
                        },
                       "Service Center")
                    };

                    AddOrUpdateInvoiceScanCacheData();
                    break;
            }

            // The list is filled before ShowResult becomes true, so the result view appears with
            // its actions already set.
            ItemList = new ObservableCollection<SelectListGroup>(items);
            ShowResult = true;
        }

        /// <summary>
        /// Adds the whole current receipt data to the scan cache, or updates its entry there.
        /// </summary>
        private void AddOrUpdateInvoiceScanCacheData() => _repository.AddOrUpdateInvoiceScanCacheData(_invoiceScanData);

        /// <summary>
        /// Deletes by the ProcessId inside the stored data, so _invoiceScanData must not be null
        /// here.
        /// </summary>
        private void DeleteInvoiceScanCacheData() => _repository.DeleteInvoiceScanCacheData(_invoiceScanData.InvoiceScanData.ProcessId);
    }
}
