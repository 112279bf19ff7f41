/*
 * Code-behind for a MAUI content view; its constructor only builds the layout declared in its
 * paired XAML.
 */
using Microsoft.Maui.Controls;
namespace ELNORO.Ralvavex.Views.Templates
{
	public partial class NewsWithoutImageTemplate : ContentView
	{
		public NewsWithoutImageTemplate()
		{
			InitializeComponent();
		}
	}
}
