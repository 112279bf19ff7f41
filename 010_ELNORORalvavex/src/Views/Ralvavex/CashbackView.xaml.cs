/*
 * Cashback page; its view model is bound before InitializeComponent so the bindings resolve at
 * first load.
 */
using ELNORO.Ralvavex.ViewModels.Ralvavex;
using ELNORO.Ralvavex.Views.Base;

namespace ELNORO.Ralvavex.Views.Ralvavex
{
	public partial class CashbackView : ContentPageBase
	{
		public CashbackView (CashbackViewModel viewModel)
		{
			BindingContext = viewModel;
			InitializeComponent();
		}
	}
}
