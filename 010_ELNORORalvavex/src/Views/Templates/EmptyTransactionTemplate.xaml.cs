/*
 * Code-behind for a XAML ContentView whose constructor builds the markup-defined layout.
 */
namespace ELNORO.Ralvavex.Views.Templates
{
	public partial class EmptyTransactionTemplate : ContentView
	{
		public EmptyTransactionTemplate()
		{
			InitializeComponent();
		}
	}
}
