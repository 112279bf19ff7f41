/*
 * Code-behind for a XAML content view that holds no logic.
 */
using ELNORO.Ralvavex.ViewModels.Ralvavex;

namespace ELNORO.Ralvavex.Views.Templates.Cashback;

public partial class ErrorUserDataStateView : ContentView
{
    public ErrorUserDataStateView()
    {
        // Without this call, the controls declared in the markup are never created.
        InitializeComponent();
    }
}
