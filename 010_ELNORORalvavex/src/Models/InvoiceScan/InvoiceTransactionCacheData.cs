/*
 * Holds invoice transactions with their start and end dates; the toolkit generates properties that
 * raise change notifications.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ELNORO.Ralvavex.Models.InvoiceScan;

public partial class InvoiceTransactionCacheData : ObservableObject
{
    [ObservableProperty]
    private System.DateTime _startDate;

    [ObservableProperty]
    private System.DateTime _endDate;

    [ObservableProperty]
    private List<InvoiceTransaction> _invoiceTransactions;
}
