using Microsoft.Maui.Controls;
namespace ELNORO.Ralvavex.Views.Templates
{
	public partial class NewsWithoutImageTemplate : global::Microsoft.Maui.Controls.ContentView
	{
		public NewsWithoutImageTemplate()
		{
			InitializeComponent();
		}
	}
}
