/*
 * News card view; the constructor only loads its XAML layout.
 */
using Microsoft.Maui.Controls;
namespace ELNORO.Ralvavex.Views.Templates
{
	public partial class NewsWithImageTemplate : ContentView
	{
		public NewsWithImageTemplate()
		{
			InitializeComponent();
		}
	}
}
