using Microsoft.Maui.Controls;
namespace ELNORO.Ralvavex.Views.Templates
{
	public partial class NewsWithImageTemplate : global::Microsoft.Maui.Controls.ContentView
	{
		public NewsWithImageTemplate()
		{
			InitializeComponent();
		}
	}
}
