/*
 * Backs a MAUI content view defined in XAML, which is compiled at build time, and adds no logic of
 * its own.
 */
using ELNORO.Ralvavex.ViewModels.Ralvavex;
using Microsoft.Maui.Controls.Xaml;

namespace ELNORO.Ralvavex.Views.Templates.Cashback;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class WaitUntilNextStateView : ContentView
{
    public WaitUntilNextStateView()
    {
        // Builds the controls declared in the XAML; without this call the view shows nothing.
        this.InitializeComponent();
    }
}
