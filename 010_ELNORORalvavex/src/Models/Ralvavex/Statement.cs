/*
 * Adds change notification to the data-layer statement, plus a transaction list whose reassignment
 * notifies listeners.
 */
using ELNORO.Data.Models.Ralvavex;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Generic;

namespace ELNORO.Ralvavex.Models.Ralvavex;

[INotifyPropertyChanged]
public partial class Statement : ELNORO.Data.Models.Ralvavex.Statement
{
    /// <summary>
    /// The toolkit generates a public Transactions property here; only assigning it raises
    /// PropertyChanged, while adding or removing items does not.
    /// </summary>
    [ObservableProperty]
    private List<Transaction> _transactions;
}
