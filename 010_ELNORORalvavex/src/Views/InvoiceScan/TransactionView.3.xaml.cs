namespace ELNORO.Ralvavex.Views.InvoiceScan;

using System.Net.Http;
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;
using CommunityToolkit.Mvvm.Input;

public partial class TransactionView : ContentPageBase
{
}
