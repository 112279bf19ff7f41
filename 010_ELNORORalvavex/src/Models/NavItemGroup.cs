/*
 * Holds NavItem entries as a list under a name that raises change notifications.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ELNORO.Ralvavex.Models;

[INotifyPropertyChanged]
public partial class NavItemGroup : List<NavItem>
{
    /// <summary>
    /// The toolkit generates the public Name property from this field.
    /// </summary>
    [ObservableProperty] private string _name;

    public NavItemGroup(string name)
    {
        Name = name;
    }
}
