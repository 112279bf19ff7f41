/*
 * Shows a list of invoice transactions for a chosen date range and opens a detail page for a
 * picked entry. The constructor fills the list from the repository's cached data. The first
 * AppearAsync sets IsRefreshing, and the reload then runs through UpdateDataAsync, which fetches
 * from the repository only when online and rebuilds the list through UpdateModel. Picking dates
 * with the start on or before the end starts the same refresh path. IsBusy keeps a second update
 * from starting while one is running.
 */
using ELNORO.Ralvavex.Models.Cache;
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Devices;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using System;
using System.Linq;

namespace ELNORO.Ralvavex.ViewModels.InvoiceScan;

public partial class TransactionsViewModel : ViewModelBase
{
	#region Fields

	[ObservableProperty]
	private bool _isRefreshing;
	[ObservableProperty]
	private ObservableCollection<InvoiceTransaction> _itemList;
	[ObservableProperty]
	private InvoiceTransaction _selectedItem;
	[ObservableProperty]
	private string _von;
	[ObservableProperty]
	private string _bis;
	[ObservableProperty]
	private DateTime _startDate;
	[ObservableProperty]
	private DateTime _startMinimumDate;
	[ObservableProperty]
	private DateTime _startMaximumDate;
	[ObservableProperty]
	private DateTime _endDate;
	[ObservableProperty]
	private DateTime _endMinimumDate;
	[ObservableProperty]
	private DateTime _endMaximumDate;

	private readonly IRepository _repository;
	private readonly IConnectivity _connectivity;
	/// <summary>
	/// Set by the first AppearAsync and passed on as the force flag of every update, so updates
	/// before the first appearance are not forced and all updates after it are.
	/// </summary>
	private bool _initialized;
	#endregion Fields

	#region Commands

	[RelayCommand]
	private async Task GetTransactionDetailsAsync(InvoiceTransaction value)
	{
		SelectedItem = null;
		// Clearing the selection runs this command again with null: nothing is opened then.
		if (value == null) return;
		var navigationParameter = new ShellNavigationQueryParameters {
			{ "Transaction", value }
		};
		await NavigationService.NavigateToAsync("InvoiceTransaction", navigationParameter);
	}

	[RelayCommand]
	private Task DateChangedAsync()
	{
		// A start date after the end date leaves the list unchanged, and no fetch is started.
		if (StartDate <= EndDate)
			IsRefreshing = true;
		return Task.CompletedTask;
	}

	[RelayCommand]
	private async Task UpdateDataAsync()
	{
		if (IsBusy)
			return;
		await UpdateData(_initialized);
	}

	[RelayCommand]
	private async Task ShowInfoAsync()
	{
		await NavigationService.NavigateToAsync("TransactionLegend");
	}
	#endregion Commands

	#region Constructor

	public TransactionsViewModel(IRepository repository, IConnectivity connectivity, INavigationService navigationService, ISettingsService settingsService)
		: base(navigationService, settingsService)
	{
		this._repository = repository;
		this._connectivity = connectivity;
		Title = "Belege";
		Von = "Von";
		Bis = "Bis";

		// Cached data is read synchronously so the page has content before any network fetch; a
		// missing cache gives null, and UpdateModel then falls back to its defaults.
		var transactionData = this._repository.GetInvoiceTransactions();
		UpdateModel(transactionData?.Value);
	}
	#endregion Constructor

	#region Methods

	public override async Task AppearAsync()
	{
		if (_initialized)
			return;
		_initialized = true;

		// Loading is very slow on iOS at the very beginning so we wait a bit before setting the refresh property, which triggers the reload
		if (DeviceInfo.Platform == DevicePlatform.iOS)
			await Task.Delay(SettingsService.ShortDelay);

		IsRefreshing = true;
	}

	private async Task UpdateData(bool forceUpdate)
	{
		try {
			// Without a connection nothing is fetched, and the shown list stays as it was.
			var connection = await CheckConnectivity(_connectivity);
			if (connection) {
				IsBusy = true;
				// Extends the end to the last second of its day, so an end date picked at 10:00
				// still includes that day's later transactions.
				var endDate = new DateTime(EndDate.Year, EndDate.Month, EndDate.Day, 23, 59, 59);
				var transactionData = await _repository.GetUpdatedInvoiceTransactions(StartDate, endDate, forceUpdate);
				UpdateModel(transactionData);
			}
		}
		catch (Exception) {
		}
		finally {
			// Runs even when offline or when the fetch throws, so the refresh indicator always
			// stops.
			IsBusy = false;
			IsRefreshing = false;
		}
	}

	/// <summary>
	/// Null data gives an empty list with a range from the first of the current month to now;
	/// empty data keeps its range. With data, the cached range is restored and the pickers allow
	/// three years back up to today.
	/// </summary>
	private void UpdateModel(InvoiceTransactionCacheData cacheData)
	{
		try {
			var currentDate = DateTime.Now;

			StartDate = cacheData?.StartDate ?? new DateTime(currentDate.Year, currentDate.Month, 1);
			StartMaximumDate = DateTime.Now;
			StartMinimumDate = DateTime.Now.AddYears(-3);
			EndDate = cacheData?.EndDate ?? currentDate;
			EndMinimumDate = DateTime.Now.AddYears(-3);
			EndMaximumDate = DateTime.Now;

			if (cacheData?.InvoiceTransactions != null && cacheData.InvoiceTransactions.Any()) {
				// Links each parent to its children by id: a parent whose ChildInvoiceIds hold 7
				// and 9 gets the entries with InvoiceId 7 and 9, and ids not found in the data are
				// skipped. The children also stay in the flat list.
				foreach (var parent in cacheData.InvoiceTransactions.Where(t => t.ChildInvoiceIds != null && t.ChildInvoiceIds.Any()))
					parent.ChildTransactions = cacheData.InvoiceTransactions.Where(t => parent.ChildInvoiceIds.Contains(t.InvoiceId)).ToList();

				ItemList = new ObservableCollection<InvoiceTransaction>(cacheData.InvoiceTransactions);
				// Sets the same values as above; cacheData is known to be non-null here.
				StartDate = cacheData.StartDate;
				StartMaximumDate = DateTime.Now;
				StartMinimumDate = DateTime.Now.AddYears(-3);
				EndDate = cacheData.EndDate;
				EndMinimumDate = DateTime.Now.AddYears(-3);
				EndMaximumDate = DateTime.Now;
			}
			else {
				ItemList = new ObservableCollection<InvoiceTransaction>(new List<InvoiceTransaction>());
			}
		}
		catch (Exception) { }
	}
	#endregion Methods
}
