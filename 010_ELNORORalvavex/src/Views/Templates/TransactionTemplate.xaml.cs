/*
 * Code-behind for a XAML content view; its constructor only calls InitializeComponent to build the
 * markup.
 */
namespace ELNORO.Ralvavex.Views.Templates;

public partial class TransactionTemplate : ContentView
{
    public TransactionTemplate()
    {
        InitializeComponent();
    }
}
