using ELNORO.Data.Models.Ralvavex;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Services;
using ELNORO.Ralvavex.Views.Base;
using Microsoft.Maui.Controls;

namespace ELNORO.Ralvavex.Views.InvoiceScan;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TransactionView : ContentPageBase
{
}
