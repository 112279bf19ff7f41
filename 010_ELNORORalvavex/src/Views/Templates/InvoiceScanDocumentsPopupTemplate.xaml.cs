/*
 * A data template whose layout is compiled from its paired XAML markup.
 */
namespace ELNORO.Ralvavex.Views.Templates;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class InvoiceScanDocumentsPopupTemplate : DataTemplate
{
	public InvoiceScanDocumentsPopupTemplate()
	{
		// Builds the template from the markup file.
		InitializeComponent();
	}
}
