using CommunityToolkit.Mvvm.ComponentModel;
using ELNORO.Ralvavex.Models.Ralvavex;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;

namespace ELNORO.Ralvavex.ViewModels.Ralvavex;

/// <summary>
/// Page for Details about a transaction
/// </summary>
[QueryProperty(name: "TransactionItem", queryId: "Transaction")]
public partial class TransactionViewModel : ViewModelBase
{
    #region Properties
    
    [ObservableProperty]
    private Transaction _transactionItem;

    [ObservableProperty]
    private string _buchungsdetail;

    [ObservableProperty]
    private string _bonuscode;

    [ObservableProperty]
    private string _produkt;

    [ObservableProperty]
    private string _bestellnummer;

    [ObservableProperty]
    private string _status;

    [ObservableProperty]
    private string _noTransaction;

    #endregion

    #region Constructors

    public TransactionViewModel(INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
    {
        Title = "Buchung";
    }

    #endregion
    
    #region Base Overrides

    public override Task AppearAsync()
    {
        UpdateModel();
        return Task.CompletedTask;
    }

    #endregion

    #region Methods

    private void UpdateModel()
    {
        try
        {
            // Populate content for entry
            if (TransactionItem != null && String.IsNullOrWhiteSpace(TransactionItem.SubStatus))
            {
                TransactionItem.SubStatus = TransactionItem.Status;
            }
            Buchungsdetail = "Buchungsdetail: ";
            Bonuscode = "Bonuscode:";
            Produkt = "Produkt:";
            Bestellnummer = "Bestell-Nr.:";
            Status = "Status:";
            NoTransaction = "Es wurde keine Buchung gefunden.";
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
}
