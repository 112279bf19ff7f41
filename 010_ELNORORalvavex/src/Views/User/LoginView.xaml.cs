using ELNORO.Ralvavex.ViewModels.User;

namespace ELNORO.Ralvavex.Views.User;

/// <summary>
/// View zur Anmeldung eines Benutzers im System
/// </summary>
public partial class LoginView
{
    /// <summary>
    /// Standardkonstruktor für ein <see cref="LoginView"/> Objekt
    /// </summary>
    /// <param name="viewModel">Das zugehörige ViewModel für die View</param>
    public LoginView(LoginViewModel viewModel)
    {
        // Setting the context before InitializeComponent lets the compiled bindings resolve
        // against the view model when the XAML loads.
        BindingContext = viewModel;

        InitializeComponent();
    }
}
