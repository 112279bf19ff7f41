using Microsoft.Maui.Controls;
namespace ELNORO.Ralvavex.Views.Templates;
public partial class RalvavexRewardOfMonthTemplate : ContentView
{
	/// <summary>
	/// Card layout, bindings and converters are defined in the paired XAML; typed against
	/// RalvavexPageItem.
	/// </summary>
	public RalvavexRewardOfMonthTemplate()
	{
		// Must run before use so the XAML bindings and named elements exist.
		this.InitializeComponent();
	}
}
