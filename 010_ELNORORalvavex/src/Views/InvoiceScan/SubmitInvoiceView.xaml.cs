using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using CommunityToolkit.Mvvm.Input;
using Plugin.Firebase.CloudMessaging;

using ELNORO.Ralvavex.Controls;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using ELNORO.Ralvavex.Models.InvoiceScan;
using Microsoft.Maui.Storage;
using ELNORO.Ralvavex.Converters;

using Telerik.Maui.Controls;
using static SQLite.TableMapping;
using SQLite;

namespace ELNORO.Ralvavex.Views.InvoiceScan;

public partial class SubmitInvoiceView : Base.ContentPageBase
{
    /// <summary>
    /// The view model arrives through the constructor and becomes the page's only binding source.
    /// </summary>
    public SubmitInvoiceView(SubmitInvoiceViewModel viewModel)
    {
        // The binding context is set before InitializeComponent, so the XAML bindings find the
        // view model as soon as they are created instead of first resolving against nothing.
        BindingContext = viewModel;

        InitializeComponent();
    }
}
