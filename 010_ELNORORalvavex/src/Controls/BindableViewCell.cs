/*
 * Lets a list cell run a bound command when tapped: the Command bindable property stores the
 * ICommand, and OnTapped checks CanExecute before Execute, both with a null parameter.
 */
using System.Windows.Input;

namespace ELNORO.Ralvavex.Controls;

/// <summary>
/// A ViewCell that runs its Command when tapped.
/// </summary>
public class BindableViewCell : ViewCell
{
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(BindableViewCell));

    public ICommand? Command
    {
        get => (ICommand?)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    protected override void OnTapped()
    {
        base.OnTapped();

        // With no Command bound the comparison is false, so a tap does nothing.
        if (Command?.CanExecute(null) == true)
            Command.Execute(null);
    }
}
