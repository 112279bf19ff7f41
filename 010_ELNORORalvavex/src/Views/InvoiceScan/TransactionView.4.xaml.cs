using ELNORO.Data.Models.Ralvavex;
using ELNORO.Ralvavex.Common;
using ELNORO.Ralvavex.Common.Helper;
using ELNORO.Ralvavex.Common.Ver2.ViewModels.InvoiceScan;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Network.Ralvavex;
using ELNORO.Ralvavex.Services;
using ELNORO.Ralvavex.Views.Base;
using ELNORO.Ralvavex.Views.Devices;
using ELNORO.Ralvavex.Views.Dialog;
using Microsoft.Maui.Controls;

namespace ELNORO.Ralvavex.Views.InvoiceScan;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TransactionView : ContentPageBase
{
}
