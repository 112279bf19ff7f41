/*
 * Code-behind for a XAML view whose markup is compiled at build time.
 */
using ELNORO.Ralvavex.Models.InvoiceScan;
using Microsoft.Maui.Controls.Xaml;

namespace ELNORO.Ralvavex.Views.Templates;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelectInfoTemplate
{
    /// <summary>
    /// InitializeComponent builds the controls declared in the paired XAML markup.
    /// </summary>
    public SelectInfoTemplate() => InitializeComponent();
}
