/*
 * Relays the press and release events of the plus and minus buttons to commands on the bound
 * CashbackViewModel, so the view holds no cashback logic of its own and both releases share one
 * command.
 */
using CommunityToolkit.Mvvm.Input;

namespace  ELNORO.Ralvavex.Views.Templates.Cashback;

public partial class NormalStateView
{
    private void OnPlusButtonPressed(object sender, EventArgs e)
    {
        // A binding context that is null or of any other type makes the handler return without
        // running a command.
        if (BindingContext is not ViewModels.Ralvavex.CashbackViewModel cashbackViewModel) return;

        cashbackViewModel.PlusButtonPressedCommand.Execute(null);
    }
    
    private void OnPlusButtonReleased(object sender, EventArgs e)
    {
        if (BindingContext is not ViewModels.Ralvavex.CashbackViewModel cashbackViewModel) return;
       
        // The minus release uses this same command.
        cashbackViewModel.ButtonReleasedCommand.Execute(null);
    }
    
    private void OnMinusButtonPressed(object sender, EventArgs e)
    {
        if (BindingContext is not ViewModels.Ralvavex.CashbackViewModel cashbackViewModel) return;

        cashbackViewModel.MinusButtonPressedCommand.Execute(null);
    }
    
    private void OnMinusButtonReleased(object sender, EventArgs e)
    {
        if (BindingContext is not ViewModels.Ralvavex.CashbackViewModel cashbackViewModel) return;
        
        cashbackViewModel.ButtonReleasedCommand.Execute(null);
    }
    
    public NormalStateView()
	{
		// Loads the XAML markup that belongs to this partial class.
		InitializeComponent();
	}
}
