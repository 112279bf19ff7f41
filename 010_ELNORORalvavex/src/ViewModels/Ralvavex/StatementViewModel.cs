using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using ELNORO.Ralvavex.Models.Ralvavex;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;
using Microsoft.Maui.Networking;

namespace ELNORO.Ralvavex.ViewModels.Ralvavex;

public partial class StatementViewModel : ViewModelBase
{
    #region Properties

    [ObservableProperty]
    private bool _isRefreshing;

    [ObservableProperty]
    private ObservableCollection<Transaction> _transactionList;

    [ObservableProperty]
    private string _gesamtsummeEinkuenfte;

    [ObservableProperty]
    private int _gesamtsummeEinkuenfteValue;

    [ObservableProperty]
    private string _gesamtsummeAbzuege;

    [ObservableProperty]
    private int _gesamtsummeAbzuegeValue;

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

    [ObservableProperty]
    private Transaction _selectedItem;
    
    #endregion

    #region Fields

    private readonly IRepository _repository;
    private readonly IConnectivity _connectivity;
    private bool _initialized;

    #endregion
    
    #region Constructors

    public StatementViewModel(IRepository repository, IConnectivity connectivity, INavigationService navigationService,
        ISettingsService settingsService) : base(navigationService, settingsService)
    {
        _repository = repository;
        _connectivity = connectivity;

        Title = "Kontoauszug"; 
        GesamtsummeEinkuenfte = "Gesamtsumme Einkünfte:";
        GesamtsummeEinkuenfteValue = Int32.MaxValue;
        GesamtsummeAbzuege = "Gesamtsumme Abzüge:";
        GesamtsummeAbzuegeValue = Int32.MaxValue;
        Von = "Von";
        Bis = "Bis";

        UpdateModel(_repository.GetStatement()?.Value);
    }

    #endregion

    #region Base Overrides

    public override async Task AppearAsync()
    {
        if (_initialized)
        {
            // Nur beim ersten Appear übernehmen
            return;
        }
        _initialized = true;

        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            await Task.Delay(SettingsService.ShortDelay);
        }

        // UI informieren, dass gerade Daten geladen werden
        IsRefreshing = true;
    }

    #endregion

    #region Methods

    private async Task UpdateData()
    {
        try
        {
            if (!await CheckConnectivity(_connectivity))
                return;

            IsBusy = true;
            DateTime endTime = new DateTime(EndDate.Year, EndDate.Month, EndDate.Day, 23, 59, 59);
            endTime = endTime.AddDays(1); // Artificial workaround since through Timekeeper the entire day is included
            UpdateModel(await _repository.GetUpdatedStatement(StartDate, endTime));
        }
        catch (Exception e)
        {
#if DEBUG
            Console.WriteLine(e);
#endif
            // Note: Don't display the error message here since the user didn't do anything
        }
        finally
        {
            IsBusy = false;
            // UI informieren, dass die Daten fertig geladen wurden
            IsRefreshing = false;
        }
    }

    private void UpdateModel(Statement statement)
    {
        try
        {
            var now = DateTime.Now;
            var startOfCurrentMonth = statement?.StartDate ?? new DateTime(now.Year, now.Month, 1);
            StartDate = startOfCurrentMonth;
            StartMaximumDate = DateTime.Now;
            StartMinimumDate = DateTime.Now.AddYears(-3);
            EndDate = statement?.EndDate ?? now;
            EndMinimumDate = DateTime.Now.AddYears(-3);
            EndMaximumDate = DateTime.Now;
            if (statement != null)
            {
                if (statement.Transactions.Count > 0)
                {
                    // Checkmark for the last transaction (for visual purposes)
                    statement.Transactions.Last().IsLast = true;
                }
                TransactionList = new ObservableCollection<Transaction>(statement.Transactions);
                GesamtsummeEinkuenfteValue = statement.SumPositiv;
                GesamtsummeAbzuegeValue = statement.SumNegative;
            }
        }
        catch (Exception e)
        {
#if DEBUG
            Console.WriteLine(e);
#endif
            // Note: Don't display the error message here since the user didn't do anything
        }
    }

    #endregion

    #region Commands
    
    [RelayCommand]
    private async Task GetTransactionDetailsAsync(Transaction value)
    {
        SelectedItem = null;
        // Clearing the selection runs this command again with null: nothing is opened then.
        if (value == null) return;
        await NavigationService.NavigateToAsync("Transaction",
            new ShellNavigationQueryParameters
            {
                { "Transaction", value },
            });
    }

    [RelayCommand]
    async Task UpdateDataAsync()
    {
        if (IsBusy)
            return;
        
        // Not really required since pull to refresh seems to be async anyway...
        await UpdateData();
    }
    
    #endregion
}
