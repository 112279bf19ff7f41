using global::System;
using global::System.Collections.Generic;
using global::Microsoft.Maui;
using global::Microsoft.Maui.Controls;
using global::Microsoft.Maui.Controls.Xaml;
using global::Microsoft.Maui.Controls.Internals;
using global::Microsoft.Maui.Graphics;
using global::Microsoft.Maui.Controls.Shapes;
#nullable disable
#pragma warning disable CA1416
namespace ELNORO.Ralvavex.Views.Ralvavex
{
	public partial class CashbackView : global::ELNORO.Ralvavex.Views.Base.ContentPageBase
	{
		/// <summary>
		/// Takes the view model as a constructor parameter so the caller supplies it; the page
		/// never creates its own.
		/// </summary>
		public CashbackView (global::ELNORO.Ralvavex.ViewModels.Ralvavex.CashbackViewModel viewModel)
		{
			// Set before InitializeComponent so the compiled bindings resolve against the view
			// model from the start.
			BindingContext = viewModel;
			InitializeComponent();
		}
	}
}
#pragma warning restore CA1416
