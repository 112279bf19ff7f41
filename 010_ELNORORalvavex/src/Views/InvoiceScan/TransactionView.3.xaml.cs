namespace ELNORO.Ralvavex.Views.InvoiceScan;

using System.Net.Http;
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Utilities;
using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.Input;

public partial class TransactionView : ContentPageBase
{
		/// <summary>
		/// The view model is injected by the caller, so the page never creates or looks up its own.
		/// </summary>
		public TransactionView(TransactionViewModel viewModel)
	{
		InitializeComponent();

		// BindingContext and ViewModel share one instance, so the XAML bindings and the
		// code-behind see the same state.
		BindingContext = ViewModel = viewModel;
    }
}
